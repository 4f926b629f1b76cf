/*
 * Evaluates one expression string. Tokenizer splits it into number, string, identifier, operator
 * and punctuation tokens, closed by an End token. ExpressionParser walks that list by precedence
 * climbing and computes values as it parses, without building a tree. Values are double, string,
 * Boolean or null, and the static helpers RequireNumber, IsTruthy and FormatValue fix how those
 * kinds convert; the interpreter calls them too. A plain name is read from the dictionary passed
 * in, a name followed by '(' calls a built-in function, and every error is a PulsarException
 * carrying the given line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PulsarMK1
{
    internal sealed class Token
    {
        public TokenKind Kind;
        public String Text;
        public Object Value;
    }

    internal static class Tokenizer
    {
        /// <summary>
        /// Scans left to right in a single pass, and the first matching rule wins. The trailing End
        /// token lets the parser read Current without bounds checks. For example, "x&gt;=10" yields
        /// x, &gt;=, 10, End.
        /// </summary>
        public static List<Token> Tokenize(String expression, int line)
        {
            List<Token> tokens = new List<Token>();
            int pos = 0;
            while (pos < expression.Length)
            {
                Char c = expression[pos];

                if (Char.IsWhiteSpace(c))
                {
                    pos++;
                    continue;
                }
                // A leading dot counts only when a digit follows it, and at most one dot is taken.
                // So ".5" is a number, "3." reads as 3, and "1.2.3" becomes the two numbers 1.2
                // and .3.
                if (Char.IsDigit(c) || (c == '.' && pos + 1 < expression.Length && Char.IsDigit(expression[pos + 1])))
                {
                    int start = pos;
                    while (pos < expression.Length && Char.IsDigit(expression[pos])) pos++;
                    if (pos < expression.Length && expression[pos] == '.')
                    {
                        pos++;
                        while (pos < expression.Length && Char.IsDigit(expression[pos])) pos++;
                    }
                    double number;
                    // Invariant culture keeps '.' as the decimal separator on any locale.
                    if (!Double.TryParse(expression.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        throw new PulsarException("Sayı okunamadı.", line);
                    }
                    tokens.Add(new Token { Kind = TokenKind.Number, Text = expression.Substring(start, pos - start), Value = number });
                    continue;
                }
                // Only the kind of quote that opened the string can close it, so the other kind is
                // plain text inside it.
                if (c == '"' || c == '\'')
                {
                    Char quote = c;
                    StringBuilder text = new StringBuilder();
                    Boolean closed = false;
                    pos++;
                    while (pos < expression.Length)
                    {
                        Char part = expression[pos];
                        if (part == quote)
                        {
                            closed = true;
                            pos++;
                            break;
                        }
                        // Escaped n, r and t become control characters, and any other escaped
                        // character is kept as is, so \" gives a quote. A backslash as the last
                        // character leaves closed false, which reports an unclosed string.
                        if (part == '\\')
                        {
                            if (pos + 1 >= expression.Length) break;
                            Char escaped = expression[pos + 1];
                            if (escaped == 'n') text.Append('\n');
                            else if (escaped == 'r') text.Append('\r');
                            else if (escaped == 't') text.Append('\t');
                            else text.Append(escaped);
                            pos += 2;
                        }
                        else
                        {
                            text.Append(part);
                            pos++;
                        }
                    }
                    if (!closed)
                    {
                        throw new PulsarException("Metin tırnağı kapanmadı.", line);
                    }
                    tokens.Add(new Token { Kind = TokenKind.String, Text = text.ToString(), Value = text.ToString() });
                    continue;
                }
                // Char.IsLetter accepts any Unicode letter. Keywords such as ve, veya, degil and
                // dogru are ordinary Identifier tokens here and are only recognized later by the
                // parser.
                if (Char.IsLetter(c) || c == '_')
                {
                    int start = pos++;
                    while (pos < expression.Length && (Char.IsLetterOrDigit(expression[pos]) || expression[pos] == '_')) pos++;
                    String name = expression.Substring(start, pos - start);
                    tokens.Add(new Token { Kind = TokenKind.Identifier, Text = name, Value = name });
                    continue;
                }
                // Two-character operators are tried first so ">=" is not split in two. A lone '='
                // or '!' matches nothing and is rejected below.
                String two = pos + 1 < expression.Length ? expression.Substring(pos, 2) : "";
                if (two == "==" || two == "!=" || two == ">=" || two == "<=")
                {
                    tokens.Add(new Token { Kind = TokenKind.Operator, Text = two, Value = two });
                    pos += 2;
                    continue;
                }
                if ("+-*/%><(),".IndexOf(c) >= 0)
                {
                    // Punctuation kind keeps '(', ')' and ',' out of GetOperator's table.
                    Boolean punctuation = c == '(' || c == ')' || c == ',';
                    tokens.Add(new Token { Kind = punctuation ? TokenKind.Punctuation : TokenKind.Operator, Text = c.ToString(), Value = c.ToString() });
                    pos++;
                    continue;
                }
                throw new PulsarException("İfadede tanınmayan işaret: " + c, line);
            }
            tokens.Add(new Token { Kind = TokenKind.End, Text = "", Value = null });
            return tokens;
        }
    }

    /// <summary>
    /// Parse walks the tokens once and index is never reset, so each expression needs its own
    /// instance.
    /// </summary>
    internal sealed class ExpressionParser
    {
        private readonly List<Token> tokens;
        private readonly Dictionary<String, Object> variables;
        private readonly int line;
        private int index;

        public ExpressionParser(String expression, Dictionary<String, Object> variables, int line)
        {
            // Because tokenizing happens here, a bad character or an unclosed string is reported
            // before anything is evaluated.
            tokens = Tokenizer.Tokenize(expression, line);
            this.variables = variables;
            this.line = line;
            index = 0;
        }
        private Token Current
        {
            get { return tokens[index]; }
        }
        private Token Consume()
        {
            return tokens[index++];
        }
        public Object Parse()
        {
            Object result = ParseExpression(0);
            // Tokens left over after a complete expression are an error. In "1 2" the 2 is not an
            // operator, so the loop in ParseExpression stops with it still Current.
            if (Current.Kind != TokenKind.End)
            {
                throw new PulsarException("İfadenin bu bölümü anlaşılamadı: " + Current.Text, line);
            }
            return result;
        }
        /// <summary>
        /// Levels from loosest to tightest: veya 1, ve 2, the six comparisons 3, + and - 4, and * /
        /// % 5. Any other token, including ')', ',' and End, returns false, which ends an operand
        /// chain.
        /// </summary>
        private Boolean GetOperator(Token token, out int precedence, out String operation)
        {
            precedence = -1;
            operation = token.Text;
            if (token.Kind == TokenKind.Identifier && token.Text == "veya") precedence = 1;
            else if (token.Kind == TokenKind.Identifier && token.Text == "ve") precedence = 2;
            else if (token.Kind == TokenKind.Operator && (token.Text == "==" || token.Text == "!=" || token.Text == ">" || token.Text == "<" || token.Text == ">=" || token.Text == "<=")) precedence = 3;
            else if (token.Kind == TokenKind.Operator && (token.Text == "+" || token.Text == "-")) precedence = 4;
            else if (token.Kind == TokenKind.Operator && (token.Text == "*" || token.Text == "/" || token.Text == "%")) precedence = 5;
            return precedence >= 0;
        }
        /// <summary>
        /// An operator is taken only at level minimumPrecedence or above, and its right side is
        /// parsed one level higher, which makes each level left-associative. For 1 - 2 - 3, the
        /// right side of the first '-' stops before the second one, giving (1-2)-3 = -4. Likewise 1
        /// &lt; 2 &lt; 3 compares true with 3 and fails the type check.
        /// </summary>
        private Object ParseExpression(int minimumPrecedence)
        {
            Object left = ParseUnary();
            while (true)
            {
                int precedence;
                String operation;
                if (!GetOperator(Current, out precedence, out operation) || precedence < minimumPrecedence) break;
                Consume();
                // Both operands are evaluated before ApplyBinary runs, so ve and veya do not
                // short-circuit. With x = 0, "x != 0 ve 10 / x > 1" still throws on the division.
                Object right = ParseExpression(precedence + 1);
                left = ApplyBinary(operation, left, right, line);
            }
            return left;
        }
        /// <summary>
        /// Prefixes bind tighter than any binary operator and may repeat: "-2 * 3" is (-2)*3 and "-
        /// -4" is 4. degil accepts any value through IsTruthy and returns a Boolean, while + and -
        /// require a number.
        /// </summary>
        private Object ParseUnary()
        {
            Token token = Current;
            Boolean prefix = (token.Kind == TokenKind.Operator && (token.Text == "+" || token.Text == "-")) || (token.Kind == TokenKind.Identifier && token.Text == "degil");
            if (!prefix)
            {
                return ParsePrimary();
            }
            String operation = Consume().Text;
            Object value = ParseUnary();
            if (operation == "degil") return !IsTruthy(value);
            double number = RequireNumber(value, line);
            return operation == "-" ? -number : number;
        }
        private Object ParsePrimary()
        {
            // The token is consumed unconditionally. One that cannot start an operand, such as an
            // operator, ')' or End, falls through to the incomplete-expression error.
            Token token = Consume();
            if (token.Kind == TokenKind.Number || token.Kind == TokenKind.String)
            {
                return token.Value;
            }
            if (token.Kind == TokenKind.Punctuation && token.Text == "(")
            {
                Object inner = ParseExpression(0);
                if (Current.Text != ")") throw new PulsarException("Kapanmayan parantez var.", line);
                Consume();
                return inner;
            }
            if (token.Kind == TokenKind.Identifier)
            {
                // Literal keywords win over variables. Any other name followed by '(' is a
                // built-in call, so a variable can never be called.
                if (token.Text == "dogru") return true;
                if (token.Text == "yanlis") return false;
                if (token.Text == "bos") return null;
                if (Current.Text == "(")
                {
                    Consume();
                    List<Object> arguments = new List<Object>();
                    // An immediate ')' means zero arguments. Otherwise the arguments are full
                    // expressions separated by commas, so enbuyuk(1, 2 + 3) receives 1 and 5.
                    if (Current.Kind != TokenKind.Punctuation || Current.Text != ")")
                    {
                        while (true)
                        {
                            arguments.Add(ParseExpression(0));
                            if (Current.Text != ",") break;
                            Consume();
                        }
                    }
                    if (Current.Text != ")") throw new PulsarException("Fonksiyon çağrısında ')' eksik.", line);
                    Consume();
                    return CallBuiltin(token.Text, arguments, line);
                }
                Object value;
                if (!variables.TryGetValue(token.Text, out value))
                {
                    throw new PulsarException("'" + token.Text + "' adlı değişken henüz oluşturulmadı.", line);
                }
                return value;
            }
            throw new PulsarException("İfade tamamlanmadı.", line);
        }
        /// <summary>
        /// Each branch checks the argument count before using the arguments. The text built-ins
        /// pass any value through FormatValue first.
        /// </summary>
        private static Object CallBuiltin(String name, List<Object> arguments, int line)
        {
            if (name == "uzunluk")
            {
                RequireCount(name, arguments, 1, line);
                // Counts the characters of the formatted text: uzunluk(12.5) is 4 and
                // uzunluk(dogru) is 5.
                return (double)FormatValue(arguments[0]).Length;
            }
            if (name == "metin")
            {
                RequireCount(name, arguments, 1, line);
                return FormatValue(arguments[0]);
            }
            if (name == "sayi")
            {
                RequireCount(name, arguments, 1, line);
                double number;
                // NumberStyles.Float with invariant culture accepts " 3.5 " and "1e3" but rejects
                // "3,5".
                if (!Double.TryParse(FormatValue(arguments[0]), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw new PulsarException("'" + FormatValue(arguments[0]) + "' sayıya çevrilemiyor.", line);
                }
                return number;
            }
            if (name == "yuvarla")
            {
                RequireCount(name, arguments, 1, line);
                // Halves round away from zero, 2.5 to 3 and -2.5 to -3, instead of Math.Round's
                // default rounding to even.
                return Math.Round(RequireNumber(arguments[0], line), MidpointRounding.AwayFromZero);
            }
            if (name == "karekok")
            {
                RequireCount(name, arguments, 1, line);
                // A negative argument yields NaN, not an error.
                return Math.Sqrt(RequireNumber(arguments[0], line));
            }
            if (name == "mutlak")
            {
                RequireCount(name, arguments, 1, line);
                return Math.Abs(RequireNumber(arguments[0], line));
            }
            if (name == "buyukharf")
            {
                RequireCount(name, arguments, 1, line);
                return FormatValue(arguments[0]).ToUpper(new CultureInfo("tr-TR"));
            }
            if (name == "kucukharf")
            {
                RequireCount(name, arguments, 1, line);
                return FormatValue(arguments[0]).ToLower(new CultureInfo("tr-TR"));
            }
            if (name == "enbuyuk" || name == "enkucuk")
            {
                if (arguments.Count < 1)
                {
                    throw new PulsarException(name + "() en az bir sayı bekliyor.", line);
                }
                // Every argument must be a number. For example, enbuyuk(3, 7, 5) keeps 3, then 7,
                // then 7.
                double best = RequireNumber(arguments[0], line);
                for (int i = 1; i < arguments.Count; i++)
                {
                    double value = RequireNumber(arguments[i], line);
                    best = name == "enbuyuk" ? Math.Max(best, value) : Math.Min(best, value);
                }
                return best;
            }
            if (name == "rastgele")
            {
                if (arguments.Count > 1)
                {
                    throw new PulsarException("rastgele() sıfır ya da bir değer bekliyor.", line);
                }
                if (arguments.Count == 0)
                {
                    return RandomGenerator.NextDouble();
                }
                // The limit is floored and must be positive, so rastgele(6.9) uses 6 and returns a
                // whole number from 0 to 5. With no argument the result is a double in [0, 1).
                int maximum = (int)Math.Floor(RequireNumber(arguments[0], line));
                if (maximum <= 0)
                {
                    throw new PulsarException("rastgele() sınırı sıfırdan büyük olmalı.", line);
                }
                return (double)RandomGenerator.Next(maximum);
            }
            throw new PulsarException("'" + name + "' adlı hazır işlev bulunamadı.", line);
        }
        private static void RequireCount(String name, List<Object> arguments, int count, int line)
        {
            if (arguments.Count != count)
            {
                throw new PulsarException(name + "() " + count + " değer bekliyor.", line);
            }
        }
        /// <summary>
        /// Only a double passes; Booleans, strings and bos are never converted.
        /// </summary>
        public static double RequireNumber(Object value, int line)
        {
            if (!(value is double))
            {
                throw new PulsarException("Bu işlem için sayı gerekiyor.", line);
            }
            return (double)value;
        }

        /// <summary>
        /// bos is false and a Boolean is itself. A number is false only at zero, a string only when
        /// empty, and any other object is true, so "0" is true while 0 is false.
        /// </summary>
        public static Boolean IsTruthy(Object value)
        {
            if (value == null) return false;
            if (value is Boolean) return (Boolean)value;
            if (value is double) return (double)value != 0;
            return !(value is string) || ((string)value).Length > 0;
        }
        /// <summary>
        /// Produces the text form used by yaz, by concatenation and by the text built-ins. Numbers
        /// use invariant culture and up to 15 fraction digits with no trailing zeros, so 3.0 prints
        /// as 3 and 0.1 + 0.2 prints as 0.3.
        /// </summary>
        public static String FormatValue(Object value)
        {
            if (value == null) return "bos";
            if (value is Boolean) return (Boolean)value ? "dogru" : "yanlis";
            if (value is double) return ((double)value).ToString("0.###############", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        private static Object ApplyBinary(String operation, Object left, Object right, int line)
        {
            if (operation == "ve") return IsTruthy(left) && IsTruthy(right);
            if (operation == "veya") return IsTruthy(left) || IsTruthy(right);
            if (operation == "==") return ValuesEqual(left, right);
            if (operation == "!=") return !ValuesEqual(left, right);
            // If either side is text, + turns into concatenation: "a" + 1 is "a1" and "x" + bos is
            // "xbos". 1 + dogru fails because neither side is text.
            if (operation == "+" && (left is string || right is string))
            {
                return FormatValue(left) + FormatValue(right);
            }
            if (operation == "+") return RequireNumber(left, line) + RequireNumber(right, line);
            if (operation == "-") return RequireNumber(left, line) - RequireNumber(right, line);
            if (operation == "*") return RequireNumber(left, line) * RequireNumber(right, line);
            if (operation == "/")
            {
                // The divisor is checked before the left side, so "a" / 0 reports division by zero
                // rather than a type error.
                double divisor = RequireNumber(right, line);
                if (divisor == 0) throw new PulsarException("Sıfıra bölme yapılamaz.", line);
                return RequireNumber(left, line) / divisor;
            }
            if (operation == "%")
            {
                double divisor = RequireNumber(right, line);
                if (divisor == 0) throw new PulsarException("Sıfıra göre kalan hesaplanamaz.", line);
                // The remainder takes the sign of the left operand: -7 % 3 is -1 and 7.5 % 2 is
                // 1.5.
                return RequireNumber(left, line) % divisor;
            }
            if (operation == ">" || operation == "<" || operation == ">=" || operation == "<=")
            {
                if (left is double && right is double)
                {
                    double a = (double)left;
                    double b = (double)right;
                    if (operation == ">") return a > b;
                    if (operation == "<") return a < b;
                    if (operation == ">=") return a >= b;
                    return a <= b;
                }
                if (left is string && right is string)
                {
                    // Strings compare ordinally by UTF-16 code unit, so "Z" < "a" is true and ç
                    // sorts after every ASCII letter.
                    int comparison = String.CompareOrdinal((string)left, (string)right);
                    if (operation == ">") return comparison > 0;
                    if (operation == "<") return comparison < 0;
                    if (operation == ">=") return comparison >= 0;
                    return comparison <= 0;
                }
                throw new PulsarException("Karşılaştırılan değerlerin türleri aynı olmalı.", line);
            }
            throw new PulsarException("Bilinmeyen işlem: " + operation, line);
        }
        private static Boolean ValuesEqual(Object left, Object right)
        {
            // Values of different runtime types are never equal, so 1 == "1" is false, and bos
            // equals only bos.
            if (left == null || right == null) return left == right;
            if (left.GetType() != right.GetType()) return false;
            return left.Equals(right);
        }
        /// <summary>
        /// One generator is shared by every parser instance.
        /// </summary>
        private static readonly Random RandomGenerator = new Random();
    }
}
