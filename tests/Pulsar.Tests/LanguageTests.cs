/*
 * Runs Pulsar source in process by parsing it with ProgramParser and executing the result with
 * Interpreter, capturing whatever the program writes to Console.Out. Run returns that text with
 * CRLF turned into LF. Fails expects a PulsarException and checks both its LineNumber and its
 * Message. The facts cover branch choice, loop counts and limits, loop control words, block
 * closing, operator precedence, joining text, comparing values of different types, division by
 * zero, the built-ins and comment stripping.
 */
using System;
using System.IO;
using PulsarMK1;
using Xunit;

namespace Pulsar.Tests
{
    /// <summary>
    /// The language rules that every run rests on, through the parser and interpreter that both
    /// programs use.
    /// </summary>
    public class LanguageTests
    {
        private static string Run(string source)
        {
            // Console.Out belongs to the whole process, which is why parallel test runs are turned
            // off for the assembly.
            StringWriter captured = new StringWriter();
            TextWriter original = Console.Out;
            Console.SetOut(captured);
            try
            {
                new Interpreter().Run(new ProgramParser(source).Parse());
            }
            finally
            {
                // The writer is restored in finally even when the program throws, so later tests
                // do not keep writing into this capture.
                Console.SetOut(original);
            }
            return captured.ToString().Replace("\r\n", "\n");
        }

        private static void Fails(string source, int line, string message)
        {
            // xUnit's Assert.Throws demands exactly this type, not a subclass of it.
            PulsarException error = Assert.Throws<PulsarException>(() => Run(source));
            Assert.Equal(line, error.LineNumber);
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void EgerTakesTheFirstTrueBranchOrDegilse()
        {
            // Trace: when i is 1 the first branch prints bir. When i is 2 the first degilse eger
            // prints iki, and the second, identical condition is skipped. When i is 3 no condition
            // holds, so degilse prints başka.
            string program = "i = 0\ntekrar 3\n    i = i + 1\n    eger i == 1\n        yaz \"bir\"\n"
                + "    degilse eger i == 2\n        yaz \"iki\"\n    degilse eger i == 2\n        yaz \"yok\"\n"
                + "    degilse\n        yaz \"başka\"\n    son\nson\n";
            Assert.Equal("bir\niki\nbaşka\n", Run(program));
        }

        [Fact]
        public void TekrarFloorsItsCountWithinItsBound()
        {
            // 2.9 is floored to 2, giving two lines, and a count of 0 runs the body zero times.
            Assert.Equal("x\nx\n", Run("tekrar 2.9\n    yaz \"x\"\nson"));
            Assert.Equal("", Run("tekrar 0\n    yaz \"x\"\nson"));
            Fails("yaz 1\ntekrar -1\nson", 2, "tekrar sayısı 0 ile 100000 arasında olmalı.");
            Fails("tekrar 100001\nson", 1, "tekrar sayısı 0 ile 100000 arasında olmalı.");
            Fails("tekrar \"3\"\nson", 1, "Bu işlem için sayı gerekiyor.");
        }

        [Fact]
        public void IkenAllowsExactlyItsStepLimit()
        {
            // Exactly 100000 passes of the body are allowed. A loop that needs 100001 fails, and
            // the error is reported on the iken line.
            Assert.Equal("100000\n", Run("i = 0\niken i < 100000\n    i = i + 1\nson\nyaz i"));
            Fails("i = 0\niken i < 100001\n    i = i + 1\nson", 2, "iken döngüsü 100000 adımı geçti. Sonsuz döngü olabilir.");
        }

        [Fact]
        public void DurAndDevamWorkOnlyInLoops()
        {
            // Trace: 1 is printed. 2 hits devam. 3 is printed, 4 hits devam and 5 is printed. 6 is
            // even, so devam runs before the > 5 check. At 7, dur ends the loop. In tekrar, devam
            // comes first, so yok is never printed.
            string program = "i = 0\niken dogru\n    i = i + 1\n    eger i % 2 == 0\n        devam\n    son\n"
                + "    eger i > 5\n        dur\n    son\n    yaz i\nson\ntekrar 2\n    devam\n    yaz \"yok\"\nson";
            Assert.Equal("1\n3\n5\n", Run(program));
            // dur inside an eger that is not in a loop fails at its own line, 3.
            Fails("yaz 1\neger dogru\n    dur\nson", 3, "'dur' yalnızca bir döngü içinde kullanılabilir.");
            Fails("devam", 1, "'devam' yalnızca bir döngü içinde kullanılabilir.");
        }

        [Fact]
        public void BlocksMustBeClosedAndStopWordsMustBelongToOne()
        {
            Fails("yaz 1\ntekrar 2\n    eger dogru\n        yaz 2\n    son\n", 2, "tekrar bloğu kapanmadı. Altına 'son' ekle.");
            Fails("eger dogru\nyaz 1\ndegilse\n", 1, "eger bloğu kapanmadı. Altına 'son' ekle.");
            Fails("yaz 1\nson", 2, "Burada 'son' beklenmiyordu.");
        }

        [Fact]
        public void OperatorsFollowTheirPrecedence()
        {
            // 2 + 3 * 4 gives 14, showing that * binds tighter. 10 - 4 - 3 gives 3, showing that
            // minus groups from the left. -2 * 3 gives -6, and the parentheses give 20.
            // Comparisons are done before ve. 1 / 3 prints with 15 significant digits, and 7 % 3
            // gives 1.
            Assert.Equal("14\n3\n-6\n20\ndogru\nyanlis\n0.333333333333333\n1\n",
                Run("yaz 2 + 3 * 4\nyaz 10 - 4 - 3\nyaz -2 * 3\nyaz (2 + 3) * 4\nyaz 1 + 1 == 2 ve 3 > 2\n"
                    + "yaz degil dogru veya yanlis\nyaz 1 / 3\nyaz 7 % 3"));
            Fails("yaz (1 + 2", 1, "Kapanmayan parantez var.");
            Fails("yaz puan", 1, "'puan' adlı değişken henüz oluşturulmadı.");
        }

        [Fact]
        public void PlusJoinsTextWhenEitherSideIsText()
        {
            // Text on either side makes + join, and dogru and bos print as their words. A number
            // plus a boolean is still rejected.
            Assert.Equal("a1\n2.5b\nxdogrubos\n", Run("yaz \"a\" + 1\nyaz 2.5 + \"b\"\nyaz \"x\" + dogru + bos"));
            Fails("yaz 1 + dogru", 1, "Bu işlem için sayı gerekiyor.");
        }

        [Fact]
        public void ValuesOfDifferentTypesAreUnequalAndCannotBeOrdered()
        {
            // Values of different types compare as unequal, and bos equals bos. 'Z' sorts before
            // 'Ç', so text is not ordered by alphabet position.
            Assert.Equal("yanlis\ndogru\ndogru\ndogru\n", Run("yaz 1 == \"1\"\nyaz 1 != \"1\"\nyaz bos == bos\nyaz \"Z\" < \"Ç\""));
            Fails("yaz 1 < \"2\"", 1, "Karşılaştırılan değerlerin türleri aynı olmalı.");
        }

        [Fact]
        public void DivisionAndRemainderByZeroAreRejected()
        {
            Fails("yaz 1 / 0", 1, "Sıfıra bölme yapılamaz.");
            Fails("yaz 1 % 0", 1, "Sıfıra göre kalan hesaplanamaz.");
        }

        [Fact]
        public void BuiltinsFollowTheirRules()
        {
            Assert.Equal("İSTANBUL\nışık\n3\n-3\n3\n42\n9\n1\n0\n5\n",
                Run("yaz buyukharf(\"istanbul\")\nyaz kucukharf(\"IŞIK\")\nyaz yuvarla(2.5)\nyaz yuvarla(-2.5)\n"
                    + "yaz uzunluk(123)\nyaz sayi(\"42\")\nyaz enbuyuk(4, 9, 2)\nyaz enkucuk(4, 1)\n"
                    + "yaz rastgele(1.9)\nyaz karekok(25)"));
            // These check argument counts, the rastgele bound and unknown function names, one
            // message each.
            Fails("yaz rastgele(1, 10)", 1, "rastgele() sıfır ya da bir değer bekliyor.");
            Fails("yaz rastgele(0.5)", 1, "rastgele() sınırı sıfırdan büyük olmalı.");
            Fails("yaz metin()", 1, "metin() 1 değer bekliyor.");
            Fails("yaz enbuyuk()", 1, "enbuyuk() en az bir sayı bekliyor.");
            Fails("yaz topla(1)", 1, "'topla' adlı hazır işlev bulunamadı.");
        }

        [Fact]
        public void CommentsEndOutsideQuotesOnly()
        {
            // # and // inside quotes stay as text, and an apostrophe inside double quotes does not
            // open a quote. An escaped \" keeps the following # literal, and a line that starts
            // with # is dropped.
            Assert.Equal("a # b\nhttp://x\nit's\na\"#b\n",
                Run("yaz \"a # b\" # yorum\nyaz 'http://x' // yorum\nyaz \"it's\" # 'yorum\nyaz \"a\\\"#b\"\n# yaz 1"));
            Fails("yaz \"a", 1, "Metin tırnağı kapanmadı.");
        }
    }
}
