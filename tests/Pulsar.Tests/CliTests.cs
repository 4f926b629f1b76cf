/*
 * Starts pulsar.exe as a separate process and checks its exit code, standard output and standard
 * error. The exe is run from the folder the test assembly loads from, and under mono when the Mono
 * runtime is present. Pulsar collects both streams and the exit code in one call. Script writes
 * program text to a uniquely named temporary file, which the tests pass as a quoted argument. The
 * tests cover the help text, the version line, one successful run and three failing runs that must
 * each exit with 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

// The language and studio tests swap Console.Out, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pulsar.Tests
{
    /// <summary>
    /// Runs pulsar.exe as a user does, as its own process, and reads what it prints.
    /// </summary>
    public class CliTests
    {
        /// <summary>
        /// The folder the test assembly loads from; pulsar.exe and BASLANGIC.txt are expected to
        /// sit beside it.
        /// </summary>
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        private static int Pulsar(string arguments, out string output, out string error)
        {
            string exe = Path.Combine(Folder, "pulsar.exe");
            // The Mono.Runtime type is found only under Mono. There the exe is given to mono as
            // its first argument, quoted so that paths with spaces stay whole.
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments);
            // Redirecting the streams is only allowed when UseShellExecute is false.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            // Both streams are decoded as UTF-8, so the non-ASCII text the tests compare is read
            // as UTF-8.
            start.StandardOutputEncoding = Encoding.UTF8;
            start.StandardErrorEncoding = Encoding.UTF8;
            using (Process process = Process.Start(start))
            {
                // Both streams are read at once, so a full pipe on either cannot stall the program.
                System.Threading.Tasks.Task<string> errorText = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd();
                error = errorText.Result;
                // This is reached only after both streams have ended; waiting for exit makes
                // ExitCode readable.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string Script(string name, string source)
        {
            // A GUID prefix keeps repeated runs apart, while the caller's name goes last so that
            // its suffix (.pls or .txt) becomes the file's extension.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
            File.WriteAllText(path, source, new UTF8Encoding(false));
            return path;
        }

        /// <summary>
        /// An empty argument list and --yardim must both print the usage and exit 0, and the start
        /// page must have been copied next to the exe.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("--yardim")]
        public void HelpShowsUsageAndTheStartPageIsInThePackage(string arguments)
        {
            string output, error;
            Assert.Equal(0, Pulsar(arguments, out output, out error));
            Assert.Contains("pulsar program.pls", output);
            Assert.Contains("BASLANGIC.txt", output);
            Assert.True(File.Exists(Path.Combine(Folder, "BASLANGIC.txt")));
        }

        [Fact]
        public void VersionIsPrinted()
        {
            string output, error;
            Assert.Equal(0, Pulsar("--surum", out output, out error));
            // Trim drops the trailing newline before the exact comparison.
            Assert.Equal("Pulsar MK1 0.1.0", output.Trim());
        }

        [Fact]
        public void RunsAProgramFile()
        {
            // The source begins with a BOM and uses CRLF endings, so the run shows both are
            // accepted. tekrar 2 prints 1 / 4 as 0.25 twice.
            string path = Script("ilk.pls", "\uFEFFisim = \"Çağrı\"\r\nyaz \"Merhaba, \" + isim\r\ntekrar 2\r\n    yaz 1 / 4\r\nson\r\n");
            string output, error;
            Assert.Equal(0, Pulsar("\"" + path + "\"", out output, out error));
            // CRLF is folded to LF so the expected text holds on either line-ending style.
            Assert.Equal("Merhaba, Çağrı\n0.25\n0.25\n", output.Replace("\r\n", "\n"));
            Assert.Equal("", error);
        }

        [Fact]
        public void ErrorsArePrintedWithTheirLineAndExitWithOne()
        {
            string output, error;
            // A fresh GUID in the name makes an existing file practically impossible.
            string missing = Path.Combine(Path.GetTempPath(), "yok-" + Guid.NewGuid().ToString("N") + ".pls");
            Assert.Equal(1, Pulsar("\"" + missing + "\"", out output, out error));
            Assert.Equal("Pulsar hatası: Dosya bulunamadı: " + missing, error.Trim());

            // A file ending in .txt is rejected by its extension.
            Assert.Equal(1, Pulsar("\"" + Script("kod.txt", "yaz 1") + "\"", out output, out error));
            Assert.Equal("Pulsar hatası: Pulsar dosyalarının uzantısı .pls olmalı.", error.Trim());

            Assert.Equal(1, Pulsar("\"" + Script("hata.pls", "yaz 1\nyaz sayi(\"on\")\n") + "\"", out output, out error));
            Assert.Equal("1", output.Trim());
            Assert.Equal("Pulsar hatası [satır 2]: 'on' sayıya çevrilemiyor.", error.Trim());
        }
    }
}
