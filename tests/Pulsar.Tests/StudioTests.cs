/*
 * Builds StudioForm and HelpCenterForm windows inside the test process and drives them as a user
 * would, finding controls by walking the control tree. Editor and Output tell the two rich text
 * boxes apart by ReadOnly, and Click picks a button by part of its caption. Press raises KeyDown
 * through reflection so the form's shortcut handling runs. The tests check that a run shows its
 * output or a line-tagged error above the status bar, that a startup file loads and saves as UTF-8
 * without a BOM and that Yeni replaces it, and that the help examples run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PulsarMK1;
using PulsarStudio;
using Xunit;

namespace Pulsar.Tests
{
    /// <summary>
    /// Drives real studio windows through their buttons and shortcut keys; needs an X display
    /// (xvfb-run where there is none).
    /// </summary>
    public class StudioTests
    {
        /// <summary>
        /// This is a depth-first walk: each child is yielded before its own descendants.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in All(child)) yield return inner;
            }
        }

        private static RichTextBox Editor(Form form)
        {
            // Single throws unless exactly one editable rich text box exists, so a second editable
            // box would break every test here.
            return All(form).OfType<RichTextBox>().Single(box => !box.ReadOnly);
        }

        private static RichTextBox Output(Form form)
        {
            return All(form).OfType<RichTextBox>().Single(box => box.ReadOnly);
        }

        private static void Click(Form form, string caption)
        {
            // Matching by Contains lets a caption carry extra characters. Single throws if two
            // buttons share the fragment.
            All(form).OfType<Button>().Single(button => button.Text.Contains(caption)).PerformClick();
        }

        /// <summary>
        /// Raises the form's KeyDown as a key press does, which its KeyPreview shortcut handler takes.
        /// </summary>
        private static void Press(Form form, Keys keys)
        {
            // OnKeyDown is protected on Control, so it is reached by reflection and invoked on the
            // form itself.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(keys) });
        }

        [Fact]
        public void RunShowsTheOutputOrTheErrorWithItsLine()
        {
            using (StudioForm form = new StudioForm(null))
            {
                form.Show();
                // The status bar is found as the parent of the label reading Hazır, which only
                // works before any run changes that text.
                Control statusBar = All(form).OfType<Label>().Single(label => label.Text == "Hazır").Parent;
                // On screen, the output box must end at or above the top of the status bar.
                Assert.True(Output(form).RectangleToScreen(Output(form).ClientRectangle).Bottom <= statusBar.RectangleToScreen(statusBar.ClientRectangle).Top);
                // With a null path the form starts on its built-in program, and F5 runs it.
                Press(form, Keys.F5);
                Assert.Equal("Merhaba, Deniz\nPulsar çalışıyor!\nPulsar çalışıyor!\nPulsar çalışıyor!\n", Output(form).Text);

                Editor(form).Text = "yaz 1\neger 1 / 0\nson\n";
                Click(form, "ÇALIŞTIR");
                // StartsWith is used because the output box may hold more text after the error
                // line.
                Assert.StartsWith("Pulsar hatası [satır 2]: Sıfıra bölme yapılamaz.", Output(form).Text);
            }
        }

        [Fact]
        public void OpensTheStartupFileSavesItAndStartsANewOne()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pls");
            File.WriteAllText(path, "yaz \"Çağrı\"\n");
            using (StudioForm form = new StudioForm(path))
            {
                form.Show();
                Assert.Equal("yaz \"Çağrı\"\n", Editor(form).Text);
                Assert.Equal("Pulsar Studio — " + Path.GetFileName(path), form.Text);

                Editor(form).AppendText("yaz \"ğüşiöç\"\n");
                // After an edit the title ends in " *", and saving removes it again.
                Assert.EndsWith(" *", form.Text);
                Press(form, Keys.Control | Keys.S);
                // The file is compared byte for byte, so it must be UTF-8 with no byte-order mark.
                Assert.Equal(new UTF8Encoding(false).GetBytes(Editor(form).Text), File.ReadAllBytes(path));
                Assert.Equal("Pulsar Studio — " + Path.GetFileName(path), form.Text);

                // Yeni replaces the editor text with a starter program and names it
                // yeni-program.pls in the title.
                Click(form, "Yeni");
                Assert.StartsWith("# İlk Pulsar programım\n", Editor(form).Text);
                Assert.Equal("Pulsar Studio — yeni-program.pls", form.Text);
            }
        }

        [Fact]
        public void HelpCenterShowsThePickedTopicWhoseExamplesRun()
        {
            using (HelpCenterForm help = new HelpCenterForm())
            {
                help.Show();
                // Selecting topic 4 must show the heading checked on the next line.
                All(help).OfType<ListBox>().Single().SelectedIndex = 4;
                Assert.Contains(All(help).OfType<Label>(), label => label.Text == "Hazır işlevler");
                // Only lines starting with "yaz " are taken from the read-only box as examples.
                string[] examples = Output(help).Lines.Where(line => line.StartsWith("yaz ")).ToArray();
                Assert.Contains("yaz rastgele(10)", examples);
                TextWriter original = System.Console.Out;
                System.Console.SetOut(new StringWriter());
                try
                {
                    // The examples are parsed and run together; any exception fails the test, and
                    // their printed output is thrown away.
                    new Interpreter().Run(new ProgramParser(string.Join("\n", examples)).Parse());
                }
                finally
                {
                    System.Console.SetOut(original);
                }
            }
        }
    }
}
