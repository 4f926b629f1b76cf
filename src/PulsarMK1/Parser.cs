/*
 * Turns source text into a statement tree line by line. PrepareLines strips comments and
 * whitespace from every line, then ProgramParser reads the lines with a moving index and
 * dispatches on each line's leading keyword. The block statements eger, tekrar and iken recurse
 * into ParseStatements with the stop words that end their body, and the block parser that asked
 * for a stop consumes it, ending with son through ExpectEnd. Expressions are stored as raw text
 * with their line number and are evaluated only later by the interpreter.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PulsarMK1
{
    internal sealed class SourceLine
    {
        public string Text;
        public int Number;
    }

    /// <summary>
    /// Base of every statement. Line is the 1-based source line used in runtime error messages.
    /// </summary>
    internal abstract class Statement
    {
        public readonly int Line;

        protected Statement(int line)
        {
            Line = line;
        }
    }

    internal sealed class AssignStatement : Statement
    {
        public readonly string Name;
        public readonly string Expression;

        public AssignStatement(string name, string expression, int line) : base(line)
        {
            Name = name;
            Expression = expression;
        }
    }

    internal sealed class PrintStatement : Statement
    {
        public readonly string Expression;

        public PrintStatement(string expression, int line) : base(line)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Condition is raw expression text, and Line is the line of the eger or degilse eger that
    /// introduced this branch.
    /// </summary>
    internal sealed class IfBranch
    {
        public string Condition;
        public List<Statement> Body;
        public int Line;
    }

    internal sealed class IfStatement : Statement
    {
        public readonly List<IfBranch> Branches;
        /// <summary>
        /// ProgramParser supplies an empty list, not null, when there is no degilse, and the
        /// interpreter runs that list when no branch matches.
        /// </summary>
        public readonly List<Statement> Otherwise;

        public IfStatement(List<IfBranch> branches, List<Statement> otherwise, int line) : base(line)
        {
            Branches = branches;
            Otherwise = otherwise;
        }
    }

    internal sealed class RepeatStatement : Statement
    {
        public readonly string Expression;
        public readonly List<Statement> Body;

        public RepeatStatement(string expression, List<Statement> body, int line) : base(line)
        {
            Expression = expression;
            Body = body;
        }
    }

    internal sealed class WhileStatement : Statement
    {
        public readonly string Condition;
        public readonly List<Statement> Body;

        public WhileStatement(string condition, List<Statement> body, int line) : base(line)
        {
            Condition = condition;
            Body = body;
        }
    }

    internal sealed class BreakStatement : Statement
    {
        public BreakStatement(int line) : base(line) { }
    }

    internal sealed class ContinueStatement : Statement
    {
        public ContinueStatement(int line) : base(line) { }
    }

    internal sealed class ProgramParser
    {
        private readonly List<SourceLine> lines;
        private int index;

        public ProgramParser(string source)
        {
            lines = PrepareLines(source);
            index = 0;
        }

        /// <summary>
        /// Blank lines are kept as empty entries so that Number stays the real 1-based line. A
        /// leading byte-order mark is dropped so it does not become part of the first command.
        /// </summary>
        private static List<SourceLine> PrepareLines(string source)
        {
            if (source.Length > 0 && source[0] == '\uFEFF')
            {
                source = source.Substring(1);
            }

            // Splits on \n or \r\n; a lone \r is not treated as a line break.
            String[] raw = Regex.Split(source, @"\r?\n");
            List<SourceLine> prepared = new List<SourceLine>();
            for (int i = 0; i < raw.Length; i++)
            {
                SourceLine item = new SourceLine();
                item.Text = StripComment(raw[i]).Trim();
                item.Number = i + 1;
                prepared.Add(item);
            }
            return prepared;
        }

        /// <summary>
        /// Cuts the line at the first # or // that lies outside quotes. Either quote kind opens a
        /// string, only the same kind closes it, and a backslash inside quotes skips the next
        /// character. So in yaz "a#b" # note, the line is cut after "a#b", and a quoted text
        /// containing // is left whole.
        /// </summary>
        private static String StripComment(String text)
        {
            Char quote = '\0';
            Boolean escaped = false;
            for (int i = 0; i < text.Length; i++)
            {
                Char c = text[i];
                if (escaped)
                {
                    escaped = false;
                    continue;
                }
                if (c == '\\' && quote != '\0')
                {
                    escaped = true;
                    continue;
                }
                if (c == '"' || c == '\'')
                {
                    if (quote == c)
                    {
                        quote = '\0';
                    }
                    else if (quote == '\0')
                    {
                        quote = c;
                    }
                    continue;
                }
                if (quote == '\0' && c == '#')
                {
                    return text.Substring(0, i);
                }
                if (quote == '\0' && c == '/' && i + 1 < text.Length && text[i + 1] == '/')
                {
                    return text.Substring(0, i);
                }
            }
            return text;
        }

        private SourceLine Current
        {
            get
            {
                if (index >= lines.Count)
                {
                    return null;
                }
                return lines[index];
            }
        }

        /// <summary>
        /// Stops are compared exactly with the trimmed line. The one exception is the stop degilse
        /// eger, which also matches any line that starts with "degilse eger " followed by its
        /// condition.
        /// </summary>
        private static Boolean IsStop(String text, String[] stops)
        {
            for (int i = 0; i < stops.Length; i++)
            {
                if (text == stops[i])
                {
                    return true;
                }
                if (stops[i] == "degilse eger" && text.StartsWith("degilse eger ", StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        public List<Statement> Parse()
        {
            List<Statement> statements = ParseStatements(new String[] { });
            if (Current != null)
            {
                throw new PulsarException("Beklenmeyen ifade: " + Current.Text, Current.Number);
            }
            return statements;
        }

        /// <summary>
        /// Collects statements until the end of input or a stop line, skipping blank lines. The
        /// stop line is left unconsumed so the calling block parser can see which stop ended the
        /// body.
        /// </summary>
        private List<Statement> ParseStatements(String[] stops)
        {
            List<Statement> statements = new List<Statement>();
            while (Current != null)
            {
                if (Current.Text.Length == 0)
                {
                    index++;
                    continue;
                }
                if (IsStop(Current.Text, stops))
                {
                    break;
                }
                statements.Add(ParseStatement());
            }
            return statements;
        }

        /// <summary>
        /// Block keywords are checked first, and their parsers read Current themselves. For every
        /// other line the index moves past it before the line is interpreted. A stray son, degilse
        /// or degilse eger that reaches here has no open block to close, so it is an error.
        /// </summary>
        private Statement ParseStatement()
        {
            SourceLine source = Current;
            String text = source.Text;

            if (text.StartsWith("eger ", StringComparison.Ordinal))
            {
                return ParseIf();
            }
            if (text.StartsWith("tekrar ", StringComparison.Ordinal))
            {
                return ParseRepeat();
            }
            if (text.StartsWith("iken ", StringComparison.Ordinal))
            {
                return ParseWhile();
            }
            if (text == "son" || text == "degilse" || text.StartsWith("degilse eger ", StringComparison.Ordinal))
            {
                throw new PulsarException("Burada '" + text + "' beklenmiyordu.", source.Number);
            }

            index++;
            if (text == "yaz")
            {
                // A bare yaz prints the empty string, which writes an empty line.
                return new PrintStatement("\"\"", source.Number);
            }
            if (text.StartsWith("yaz ", StringComparison.Ordinal))
            {
                return new PrintStatement(text.Substring(4).Trim(), source.Number);
            }
            if (text == "dur")
            {
                return new BreakStatement(source.Number);
            }
            if (text == "devam")
            {
                return new ContinueStatement(source.Number);
            }
            // Matches a name, optional spaces, '=', then a non-empty right side taken verbatim as
            // expression text. So "toplam = toplam + 1" stores the name toplam and the expression
            // "toplam + 1".
            Match assign = Regex.Match(text, @"^([\p{L}_][\p{L}\p{Nd}_]*)\s*=\s*(.+)$");
            if (assign.Success)
            {
                return new AssignStatement(assign.Groups[1].Value, assign.Groups[2].Value, source.Number);
            }

            throw new PulsarException("Komut tanınmadı: " + text, source.Number);
        }

        /// <summary>
        /// Accepts an eger line and its body, any number of degilse eger lines with bodies, an
        /// optional degilse with a body, then son. The degilse body stops only at son, so a degilse
        /// eger placed after degilse fails in ParseStatement.
        /// </summary>
        private Statement ParseIf()
        {
            SourceLine opening = Current;
            List<IfBranch> branches = new List<IfBranch>();
            String condition = opening.Text.Substring("eger ".Length).Trim();
            if (condition.Length == 0)
            {
                throw new PulsarException("'eger' sonrasında bir koşul yazmalısın.", opening.Number);
            }

            index++;
            branches.Add(new IfBranch
            {
                Condition = condition,
                Body = ParseStatements(new String[] { "degilse eger", "degilse", "son" }),
                Line = opening.Number
            });

            while (Current != null && Current.Text.StartsWith("degilse eger ", StringComparison.Ordinal))
            {
                SourceLine elseIf = Current;
                condition = elseIf.Text.Substring("degilse eger ".Length).Trim();
                if (condition.Length == 0)
                {
                    throw new PulsarException("'degilse eger' sonrasında bir koşul yazmalısın.", elseIf.Number);
                }
                index++;
                branches.Add(new IfBranch
                {
                    Condition = condition,
                    Body = ParseStatements(new String[] { "degilse eger", "degilse", "son" }),
                    Line = elseIf.Number
                });
            }

            List<Statement> otherwise = new List<Statement>();
            if (Current != null && Current.Text == "degilse")
            {
                index++;
                otherwise = ParseStatements(new String[] { "son" });
            }
            ExpectEnd(opening.Number, "eger");
            return new IfStatement(branches, otherwise, opening.Number);
        }

        private Statement ParseRepeat()
        {
            SourceLine opening = Current;
            String expression = opening.Text.Substring("tekrar ".Length).Trim();
            if (expression.Length == 0)
            {
                throw new PulsarException("'tekrar' sonrasında kaç kez tekrarlanacağını yazmalısın.", opening.Number);
            }
            index++;
            List<Statement> body = ParseStatements(new String[] { "son" });
            ExpectEnd(opening.Number, "tekrar");
            return new RepeatStatement(expression, body, opening.Number);
        }

        private Statement ParseWhile()
        {
            SourceLine opening = Current;
            String condition = opening.Text.Substring("iken ".Length).Trim();
            if (condition.Length == 0)
            {
                throw new PulsarException("'iken' sonrasında bir koşul yazmalısın.", opening.Number);
            }
            index++;
            List<Statement> body = ParseStatements(new String[] { "son" });
            ExpectEnd(opening.Number, "iken");
            return new WhileStatement(condition, body, opening.Number);
        }

        /// <summary>
        /// Consumes the closing son. When it is missing, the error cites the block's opening line,
        /// since only the end of input or an unrelated line is left.
        /// </summary>
        private void ExpectEnd(int openingLine, String blockName)
        {
            if (Current == null || Current.Text != "son")
            {
                throw new PulsarException(blockName + " bloğu kapanmadı. Altına 'son' ekle.", openingLine);
            }
            index++;
        }
    }
}
