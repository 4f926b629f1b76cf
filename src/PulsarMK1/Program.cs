/*
 * Command-line entry point that handles the help and version flags. Otherwise it reads the .pls
 * file named by the first argument as UTF-8, parses it completely and only then runs it, so a
 * syntax error anywhere stops the program before any output. Every error becomes a message on
 * standard error and exit code 1; success returns 0.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace PulsarMK1
{
    internal static class Program
    {
        private const string Version = "0.1.0";

        private static void Help()
        {
            Console.WriteLine("PULSAR MK1 " + Version);
            Console.WriteLine();
            Console.WriteLine("Kullanım:");
            Console.WriteLine("  pulsar program.pls");
            Console.WriteLine("  pulsar --surum");
            Console.WriteLine("  pulsar --yardim");
            Console.WriteLine();
            Console.WriteLine("İlk örnek:");
            Console.WriteLine("  isim = \"Mehmet\"");
            Console.WriteLine("  yaz \"Merhaba, \" + isim");
            Console.WriteLine();
            Console.WriteLine("Başlamak için paketteki BASLANGIC.txt dosyasını aç.");
        }

        public static int Main(string[] args)
        {
            // Writes output as UTF-8 so letters such as ç and ş are encoded in UTF-8, with no
            // byte-order mark before the first line.
            Console.OutputEncoding = new UTF8Encoding(false);
            try
            {
                if (args.Length == 0 || args[0] == "--yardim" || args[0] == "--help" || args[0] == "-h")
                {
                    Help();
                    return 0;
                }
                if (args[0] == "--surum" || args[0] == "--version" || args[0] == "-v")
                {
                    Console.WriteLine("Pulsar MK1 " + Version);
                    return 0;
                }
                // Only the first argument is used, and a relative path resolves against the
                // current directory. The extension check below ignores case, so PROGRAM.PLS is
                // accepted.
                string path = Path.GetFullPath(args[0]);
                if (!File.Exists(path))
                {
                    throw new PulsarException("Dosya bulunamadı: " + path);
                }
                if (!String.Equals(Path.GetExtension(path), ".pls", StringComparison.OrdinalIgnoreCase))
                {
                    throw new PulsarException("Pulsar dosyalarının uzantısı .pls olmalı.");
                }
                string source = File.ReadAllText(path, Encoding.UTF8);
                List<Statement> statements = new ProgramParser(source).Parse();
                new Interpreter().Run(statements);
                return 0;
            }
            catch (PulsarException ex)
            {
                // A LineNumber of 0, as with file errors or the check in Interpreter.Run, drops
                // the line tag.
                string where = ex.LineNumber > 0 ? " [satır " + ex.LineNumber + "]" : "";
                Console.Error.WriteLine("Pulsar hatası" + where + ": " + ex.Message);
                return 1;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Beklenmeyen hata: " + ex.Message);
                return 1;
            }
        }
    }
}
