/*
 * A Windows Forms editor for Pulsar source code. It builds a dark window with a toolbar, a
 * quick-reference side panel, a code editor above an output pane, and a status bar. From there the
 * user can create, open, save and run programs. Running parses the editor text with ProgramParser
 * and executes the statements with Interpreter. While it runs, console output and error are
 * redirected into a buffer, and the buffer's contents are shown afterwards. Three fields carry the
 * document state: currentFile, changed and changingInternally. New, Open and closing the window
 * each go through ConfirmDiscard first, so unsaved edits can be saved or kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PulsarMK1;

namespace PulsarStudio
{
    /// <summary>
    /// Main window. It owns every control and the document state, and it routes toolbar buttons and
    /// keyboard shortcuts to the same handler methods.
    /// </summary>
    internal sealed class StudioForm : Form
    {
        /// <summary>
        /// Sample program placed in a new document. Going by the help panel, it shows an
        /// assignment, writing to the screen with string concatenation, and a repeat block closed
        /// by son.
        /// </summary>
        private const string StarterCode =
"# İlk Pulsar programım\n" +
"isim = \"Deniz\"\n" +
"yaz \"Merhaba, \" + isim\n\n" +
"tekrar 3\n" +
"    yaz \"Pulsar çalışıyor!\"\n" +
"son\n";

        private RichTextBox editor;
        private RichTextBox output;
        private Label fileLabel;
        private Label statusLabel;
        /// <summary>
        /// Full path of the file the editor is bound to, or null for an unsaved new document. When
        /// set, Save writes straight to it without showing a dialog.
        /// </summary>
        private string currentFile;
        /// <summary>
        /// True once the user edits the text after the last load or save. It drives the unsaved
        /// marker in the labels and decides whether ConfirmDiscard prompts.
        /// </summary>
        private bool changed;
        /// <summary>
        /// Set only while the code itself assigns editor.Text, so the TextChanged handler does not
        /// mistake a load for a user edit.
        /// </summary>
        private bool changingInternally;

        /// <summary>
        /// Fixed RGB palette shared by the controls built below, independent of the system colour
        /// scheme.
        /// </summary>
        private readonly Color background = Color.FromArgb(9, 8, 18);
        private readonly Color surface = Color.FromArgb(18, 16, 32);
        private readonly Color surfaceLight = Color.FromArgb(29, 25, 48);
        private readonly Color purple = Color.FromArgb(139, 92, 246);
        private readonly Color cyan = Color.FromArgb(34, 211, 238);
        private readonly Color text = Color.FromArgb(240, 237, 255);
        private readonly Color muted = Color.FromArgb(164, 157, 190);

        /// <summary>
        /// BuildInterface must run before OpenFile or LoadStarter, because both write to editor,
        /// output and the labels it creates. A null, empty or non-existent startupFile falls back
        /// to the starter program.
        /// </summary>
        public StudioForm(string startupFile)
        {
            // Temporary title; UpdateFileLabel replaces it as soon as a document is loaded.
            Text = "Pulsar Studio — MK1";
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size(900, 620);
            Size = new Size(1180, 760);
            BackColor = background;
            ForeColor = text;
            Font = new Font("Segoe UI", 10f);
            // Lets the form see key presses before the focused editor does. This is what makes F1,
            // F5 and the Ctrl shortcuts work while typing.
            KeyPreview = true;

            BuildInterface();
            KeyDown += OnShortcut;
            FormClosing += OnClosing;

            if (!string.IsNullOrEmpty(startupFile) && File.Exists(startupFile))
            {
                OpenFile(startupFile);
            }
            else
            {
                LoadStarter();
            }
        }

        /// <summary>
        /// Docked controls are laid out from the back of the z-order forward. The BringToFront and
        /// SendToBack calls below therefore decide which control claims its edge first.
        /// </summary>
        private void BuildInterface()
        {
            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 72;
            top.BackColor = surface;
            Controls.Add(top);

            Label title = new Label();
            title.Text = "◉  PULSAR STUDIO";
            title.ForeColor = text;
            title.Font = new Font("Segoe UI Semibold", 16f, FontStyle.Bold);
            title.AutoSize = true;
            title.Location = new Point(20, 11);
            top.Controls.Add(title);

            Label subtitle = new Label();
            subtitle.Text = "MK1  •  Türkçe kodlama ortamı";
            subtitle.ForeColor = cyan;
            subtitle.Font = new Font("Segoe UI", 9f);
            subtitle.AutoSize = true;
            subtitle.Location = new Point(51, 43);
            top.Controls.Add(subtitle);

            // Right-to-left flow puts the first button added, Run, at the far right, and places
            // each later button to the left of the previous one.
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Right;
            buttons.Width = 550;
            buttons.Padding = new Padding(0, 15, 14, 0);
            buttons.FlowDirection = FlowDirection.RightToLeft;
            top.Controls.Add(buttons);

            Button run = MakeButton("▶  ÇALIŞTIR   F5", purple, Color.White, 150);
            run.Click += delegate { RunCode(); };
            buttons.Controls.Add(run);

            Button save = MakeButton("Kaydet", surfaceLight, text, 90);
            save.Click += delegate { Save(false); };
            buttons.Controls.Add(save);

            Button open = MakeButton("Aç", surfaceLight, text, 72);
            open.Click += delegate { AskOpen(); };
            buttons.Controls.Add(open);

            Button fresh = MakeButton("Yeni", surfaceLight, text, 76);
            fresh.Click += delegate { NewFile(); };
            buttons.Controls.Add(fresh);

            Button help = MakeButton("F1  Yardım", surfaceLight, cyan, 92);
            help.Click += delegate { ShowHelpCenter(); };
            buttons.Controls.Add(help);

            Panel helpPanel = BuildHelpPanel();
            helpPanel.Dock = DockStyle.Left;
            helpPanel.Width = 245;
            Controls.Add(helpPanel);

            Panel workArea = new Panel();
            workArea.Dock = DockStyle.Fill;
            workArea.Padding = new Padding(14, 14, 14, 10);
            workArea.BackColor = background;
            Controls.Add(workArea);
            // Brought to the front so the fill area lays out last and takes only the space left by
            // the top bar and the help panel.
            workArea.BringToFront();

            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            // The orientation is horizontal, so this is the height in pixels of the editor pane
            // above the output pane.
            split.SplitterDistance = 430;
            split.SplitterWidth = 7;
            split.BackColor = background;
            split.Panel1.BackColor = surface;
            split.Panel2.BackColor = surface;
            workArea.Controls.Add(split);

            // HeaderPanel hands back its empty right-hand label, which is kept in fileLabel so
            // UpdateFileLabel can show the file name there.
            Panel editorHeader = HeaderPanel("KOD", out fileLabel);
            split.Panel1.Controls.Add(editorHeader);

            editor = new RichTextBox();
            editor.Dock = DockStyle.Fill;
            editor.BorderStyle = BorderStyle.None;
            editor.BackColor = Color.FromArgb(13, 12, 25);
            editor.ForeColor = Color.FromArgb(235, 232, 246);
            editor.Font = new Font("Consolas", 13f);
            editor.AcceptsTab = true;
            editor.WordWrap = false;
            editor.DetectUrls = false;
            editor.HideSelection = false;
            editor.Padding = new Padding(12);
            editor.TextChanged += delegate
            {
                // Only user typing reaches this branch, because LoadStarter and OpenFile raise
                // changingInternally around their assignments.
                if (!changingInternally)
                {
                    changed = true;
                    UpdateFileLabel();
                    statusLabel.Text = "Yazmaya devam et — F5 ile çalıştır";
                }
            };
            split.Panel1.Controls.Add(editor);
            // Brought to the front so the fill-docked editor is sized after the top-docked header
            // and sits below it rather than behind it.
            editor.BringToFront();

            Label outputLabel;
            Panel outputHeader = HeaderPanel("ÇIKTI", out outputLabel);
            outputLabel.Text = "Programın söyledikleri burada görünür";
            split.Panel2.Controls.Add(outputHeader);

            output = new RichTextBox();
            output.Dock = DockStyle.Fill;
            output.BorderStyle = BorderStyle.None;
            output.BackColor = Color.FromArgb(11, 18, 26);
            output.ForeColor = Color.FromArgb(165, 243, 252);
            output.Font = new Font("Consolas", 11.5f);
            // Read-only: the pane is written only by RunCode, LoadStarter and OpenFile.
            output.ReadOnly = true;
            output.WordWrap = false;
            output.DetectUrls = false;
            split.Panel2.Controls.Add(output);
            output.BringToFront();

            Panel statusBar = new Panel();
            statusBar.Dock = DockStyle.Bottom;
            statusBar.Height = 29;
            statusBar.BackColor = Color.FromArgb(14, 12, 27);
            Controls.Add(statusBar);
            // Sent to back so the bottom bar takes its strip before the fill area is sized.
            statusBar.SendToBack();

            statusLabel = new Label();
            statusLabel.Dock = DockStyle.Fill;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            statusLabel.Padding = new Padding(13, 0, 0, 0);
            statusLabel.ForeColor = muted;
            statusLabel.Text = "Hazır";
            statusBar.Controls.Add(statusLabel);

            Label versionLabel = new Label();
            versionLabel.Dock = DockStyle.Right;
            versionLabel.Width = 155;
            versionLabel.TextAlign = ContentAlignment.MiddleCenter;
            versionLabel.ForeColor = Color.FromArgb(125, 211, 252);
            versionLabel.Text = "PULSAR MK1  v0.1.0";
            statusBar.Controls.Add(versionLabel);
        }

        /// <summary>
        /// Builds the left reference column: a top-docked title, then a vertical scrolling list
        /// with five command cards followed by a tip card.
        /// </summary>
        private Panel BuildHelpPanel()
        {
            Panel panel = new Panel();
            panel.BackColor = Color.FromArgb(14, 12, 27);
            panel.Padding = new Padding(17, 17, 14, 12);

            Label title = new Label();
            title.Dock = DockStyle.Top;
            title.Height = 55;
            title.Text = "PULSAR SÖZLÜĞÜ\nİlk beş komut";
            title.Font = new Font("Segoe UI Semibold", 12f, FontStyle.Bold);
            title.ForeColor = text;
            panel.Controls.Add(title);

            FlowLayoutPanel list = new FlowLayoutPanel();
            list.Dock = DockStyle.Fill;
            list.FlowDirection = FlowDirection.TopDown;
            // With wrapping off and AutoScroll on, the cards stay in a single column, and the list
            // scrolls vertically once they exceed its height.
            list.WrapContents = false;
            list.AutoScroll = true;
            list.Padding = new Padding(0, 8, 0, 0);
            panel.Controls.Add(list);
            // Brought to the front so the fill-docked list lays out below the title instead of
            // under it.
            list.BringToFront();

            AddHelp(list, "yaz", "Ekrana bir şey yazar", "yaz \"Merhaba\"");
            AddHelp(list, "değişken", "Bilgiyi isimle saklar", "puan = 10");
            AddHelp(list, "eger", "Bir koşulu sınar", "eger puan > 5");
            AddHelp(list, "tekrar", "Kodu tekrarlar", "tekrar 3");
            AddHelp(list, "son", "Bloğu kapatır", "son");

            Label tip = new Label();
            tip.AutoSize = false;
            tip.Width = 204;
            tip.Height = 74;
            tip.Margin = new Padding(0, 10, 0, 0);
            tip.Padding = new Padding(10);
            tip.BackColor = Color.FromArgb(23, 21, 40);
            tip.ForeColor = muted;
            tip.Text = "İpucu\nF1'e bas: bütün Pulsar rehberi açılsın.";
            list.Controls.Add(tip);

            return panel;
        }

        /// <summary>
        /// Appends one fixed-size card showing the command name, a short description and an
        /// example. The three labels are placed at absolute positions inside the card.
        /// </summary>
        private void AddHelp(FlowLayoutPanel parent, string command, string description, string example)
        {
            Panel item = new Panel();
            item.Width = 204;
            item.Height = 83;
            item.Margin = new Padding(0, 0, 0, 9);
            item.BackColor = surfaceLight;

            Label commandLabel = new Label();
            commandLabel.Text = command;
            commandLabel.ForeColor = cyan;
            commandLabel.Font = new Font("Consolas", 11f, FontStyle.Bold);
            commandLabel.AutoSize = true;
            commandLabel.Location = new Point(10, 8);
            item.Controls.Add(commandLabel);

            Label descriptionLabel = new Label();
            descriptionLabel.Text = description;
            descriptionLabel.ForeColor = muted;
            descriptionLabel.Font = new Font("Segoe UI", 8.5f);
            descriptionLabel.AutoSize = true;
            descriptionLabel.Location = new Point(10, 31);
            item.Controls.Add(descriptionLabel);

            Label exampleLabel = new Label();
            exampleLabel.Text = example;
            exampleLabel.ForeColor = Color.FromArgb(216, 180, 254);
            exampleLabel.Font = new Font("Consolas", 8.5f);
            exampleLabel.AutoSize = true;
            exampleLabel.Location = new Point(10, 56);
            item.Controls.Add(exampleLabel);

            parent.Controls.Add(item);
        }

        /// <summary>
        /// Creates a top-docked strip with a bold title on the left. It returns, through detail, an
        /// empty right-aligned label for the caller to fill.
        /// </summary>
        private Panel HeaderPanel(string title, out Label detail)
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Top;
            panel.Height = 39;
            panel.BackColor = surfaceLight;

            Label titleLabel = new Label();
            titleLabel.Text = title;
            titleLabel.Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold);
            titleLabel.ForeColor = cyan;
            titleLabel.AutoSize = true;
            titleLabel.Location = new Point(12, 11);
            panel.Controls.Add(titleLabel);

            detail = new Label();
            detail.AutoSize = false;
            detail.Dock = DockStyle.Right;
            detail.Width = 430;
            detail.TextAlign = ContentAlignment.MiddleRight;
            detail.Padding = new Padding(0, 0, 12, 0);
            detail.ForeColor = muted;
            detail.Font = new Font("Segoe UI", 8.5f);
            panel.Controls.Add(detail);

            return panel;
        }

        /// <summary>
        /// Shared toolbar button style: flat, borderless and 39 pixels tall. Only the caption, the
        /// two colours and the width vary.
        /// </summary>
        private Button MakeButton(string caption, Color color, Color foreColor, int width)
        {
            Button button = new Button();
            button.Text = caption;
            button.Width = width;
            button.Height = 39;
            // The left margin spaces adjacent buttons 7 pixels apart in the right-to-left flow.
            button.Margin = new Padding(7, 0, 0, 0);
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.BackColor = color;
            button.ForeColor = foreColor;
            button.Font = new Font("Segoe UI Semibold", 9f, FontStyle.Bold);
            button.Cursor = Cursors.Hand;
            return button;
        }

        /// <summary>
        /// Resets to an unbound document holding the starter code, with the unsaved flag cleared.
        /// It does not ask about existing edits; callers such as NewFile must call ConfirmDiscard
        /// first.
        /// </summary>
        private void LoadStarter()
        {
            // Raised around the assignment so the TextChanged handler leaves changed false.
            changingInternally = true;
            editor.Text = StarterCode;
            changingInternally = false;
            currentFile = null;
            changed = false;
            output.Text = "Hazır. Mor ÇALIŞTIR düğmesine bas veya F5'e dokun.\n";
            UpdateFileLabel();
        }

        private void NewFile()
        {
            // Returns early if the user cancels the prompt, or if the save they asked for does not
            // complete.
            if (!ConfirmDiscard()) return;
            LoadStarter();
            editor.Focus();
            statusLabel.Text = "Yeni Pulsar dosyası";
        }

        /// <summary>
        /// Edits are confirmed before the dialog appears, so cancelling the prompt leaves the
        /// current document untouched.
        /// </summary>
        private void AskOpen()
        {
            if (!ConfirmDiscard()) return;

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Pulsar kodunu aç";
                dialog.Filter = "Pulsar dosyaları (*.pls)|*.pls|Tüm dosyalar (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Reads the file as UTF-8 into the editor and binds the document to its absolute path. If
        /// reading throws, the editor text, path and flag keep their previous values and an error
        /// box is shown instead.
        /// </summary>
        private void OpenFile(string filename)
        {
            try
            {
                changingInternally = true;
                editor.Text = File.ReadAllText(filename, Encoding.UTF8);
                changingInternally = false;
                // Stored as an absolute path, so later saves resolve to the same file regardless
                // of the working directory.
                currentFile = Path.GetFullPath(filename);
                changed = false;
                output.Text = "Dosya açıldı: " + Path.GetFileName(filename) + "\n";
                statusLabel.Text = "Hazır — F5 ile çalıştır";
                UpdateFileLabel();
            }
            catch (Exception ex)
            {
                // The exception can skip the reset inside try. Without this line, every later user
                // edit would go unflagged as a change.
                changingInternally = false;
                MessageBox.Show(this, "Dosya açılamadı:\n" + ex.Message, "Pulsar Studio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the editor text to currentFile, asking for a path first when saveAs is true or no
        /// file is bound. It returns true only when the text was written; false means the dialog
        /// was cancelled or the write failed, and ConfirmDiscard relies on that to abort.
        /// </summary>
        private bool Save(bool saveAs)
        {
            string target = currentFile;
            if (saveAs || string.IsNullOrEmpty(target))
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = "Pulsar kodunu kaydet";
                    dialog.Filter = "Pulsar dosyası (*.pls)|*.pls";
                    dialog.DefaultExt = "pls";
                    dialog.AddExtension = true;
                    // Suggests the current file's name when saving under a new name, otherwise a
                    // default name.
                    dialog.FileName = string.IsNullOrEmpty(currentFile) ? "programim.pls" : Path.GetFileName(currentFile);
                    if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                    target = dialog.FileName;
                }
            }

            try
            {
                // UTF-8 without a byte-order mark; OpenFile reads it back using UTF-8.
                File.WriteAllText(target, editor.Text, new UTF8Encoding(false));
                currentFile = Path.GetFullPath(target);
                changed = false;
                statusLabel.Text = "Kaydedildi: " + Path.GetFileName(currentFile);
                UpdateFileLabel();
                return true;
            }
            catch (Exception ex)
            {
                // On failure, currentFile and changed are left as they were, so the document still
                // counts as unsaved.
                MessageBox.Show(this, "Dosya kaydedilemedi:\n" + ex.Message, "Pulsar Studio", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Runs the whole editor text synchronously on the UI thread, so the window does not
        /// respond until the program ends. The captured text, or an error message, then replaces
        /// the output pane.
        /// </summary>
        private void RunCode()
        {
            output.Clear();
            statusLabel.Text = "Pulsar çalışıyor…";
            Cursor = Cursors.WaitCursor;

            TextWriter originalOut = Console.Out;
            TextWriter originalError = Console.Error;
            // Numbers written through this writer's own formatting use the invariant culture
            // rather than the machine's locale.
            StringWriter captured = new StringWriter(new StringBuilder(), System.Globalization.CultureInfo.InvariantCulture);

            try
            {
                Console.SetOut(captured);
                // Error output shares the same writer, so normal and error text appear in one
                // stream, in the order they were written.
                Console.SetError(captured);

                List<Statement> statements = new ProgramParser(editor.Text).Parse();
                new Interpreter().Run(statements);

                output.ForeColor = Color.FromArgb(165, 243, 252);
                string result = captured.ToString();
                // Output appears only after the run finishes. If nothing was captured, a
                // completion notice is shown instead of a blank pane.
                output.Text = string.IsNullOrEmpty(result) ? "✓ Program tamamlandı. (Ekrana yazılan bir şey yok.)\n" : result;
                statusLabel.Text = "✓ Başarıyla tamamlandı";
            }
            catch (PulsarException ex)
            {
                output.ForeColor = Color.FromArgb(253, 164, 175);
                // A line number of zero or less means no location, so the bracket is omitted. For
                // example, LineNumber 4 gives " [satır 4]".
                string where = ex.LineNumber > 0 ? " [satır " + ex.LineNumber + "]" : "";
                output.Text = "Pulsar hatası" + where + ": " + ex.Message + "\n\nKodu düzeltip yeniden ÇALIŞTIR'a basabilirsin.";
                statusLabel.Text = "Bir hata buldum — çıktı bölümüne bak";
            }
            catch (Exception ex)
            {
                // In both error branches, any text the program wrote before failing is replaced by
                // the message and not shown.
                output.ForeColor = Color.FromArgb(253, 164, 175);
                output.Text = "Beklenmeyen hata: " + ex.Message;
                statusLabel.Text = "Çalıştırma tamamlanamadı";
            }
            finally
            {
                // Restored whatever happens, so later console use does not point at the writer
                // disposed just below.
                Console.SetOut(originalOut);
                Console.SetError(originalError);
                captured.Dispose();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns true when the current text may be dropped: there are no edits, the user answers
        /// No, or the user answers Yes and the save succeeds. Cancel returns false, and so does Yes
        /// when the save dialog is cancelled or the write fails.
        /// </summary>
        private bool ConfirmDiscard()
        {
            if (!changed) return true;
            DialogResult answer = MessageBox.Show(
                this,
                "Kaydedilmemiş değişikliklerin var. Önce kaydedelim mi?",
                "Pulsar Studio",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (answer == DialogResult.Cancel) return false;
            // Short-circuit: Save runs only for Yes, and its result then decides the return value.
            return answer != DialogResult.Yes || Save(false);
        }

        /// <summary>
        /// Shows the file name, or a placeholder for an unbound document, in both the editor header
        /// and the window title. It appends the unsaved marker while changed is set.
        /// </summary>
        private void UpdateFileLabel()
        {
            string name = string.IsNullOrEmpty(currentFile) ? "yeni-program.pls" : Path.GetFileName(currentFile);
            fileLabel.Text = name + (changed ? "  •  kaydedilmedi" : "");
            Text = "Pulsar Studio — " + name + (changed ? " *" : "");
        }

        /// <summary>
        /// SuppressKeyPress keeps each handled key from also reaching the editor, so Ctrl+S does
        /// not type into the text. Other keys pass through untouched.
        /// </summary>
        private void OnShortcut(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                ShowHelpCenter();
            }
            else if (e.KeyCode == Keys.F5)
            {
                e.SuppressKeyPress = true;
                RunCode();
            }
            else if (e.Control && e.KeyCode == Keys.S)
            {
                e.SuppressKeyPress = true;
                // Holding Shift with Ctrl+S forces the save dialog, like Save As.
                Save(e.Shift);
            }
            else if (e.Control && e.KeyCode == Keys.O)
            {
                e.SuppressKeyPress = true;
                AskOpen();
            }
            else if (e.Control && e.KeyCode == Keys.N)
            {
                e.SuppressKeyPress = true;
                NewFile();
            }
        }

        private void ShowHelpCenter()
        {
            // Shown modally and disposed once closed, so a new help window is created on every
            // request.
            using (HelpCenterForm help = new HelpCenterForm())
            {
                help.ShowDialog(this);
            }
        }

        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            // The close is cancelled when the user picks Cancel, or when a requested save does not
            // complete.
            if (!ConfirmDiscard()) e.Cancel = true;
        }
    }

    internal static class StudioProgram
    {
        /// <summary>
        /// Windows Forms and the common file dialogs require a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Only the first command-line argument is used, as the file to open at startup; any
            // further arguments are ignored.
            string startup = args.Length > 0 ? args[0] : null;
            Application.Run(new StudioForm(startup));
        }
    }
}
