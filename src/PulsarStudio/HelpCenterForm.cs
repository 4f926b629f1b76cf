/*
 * Builds a help window for the Pulsar editor, with a topic list on the left and a read-only text
 * area on the right. Picking a list entry raises SelectedIndexChanged, which passes the index to
 * ShowTopic. ShowTopic takes the heading from its own array and the body from TopicText, both
 * looked up by the same index, so the list, the titles and the switch cases must stay in the same
 * order. The constructor selects the first entry only after every control exists, because that
 * selection immediately runs ShowTopic.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PulsarStudio
{
    internal sealed class HelpCenterForm : Form
    {
        /// <summary>
        /// Topic names whose position is the index that ShowTopic and TopicText both use.
        /// </summary>
        private readonly ListBox topics;
        /// <summary>
        /// Read-only body text, replaced every time the selection changes.
        /// </summary>
        private readonly RichTextBox content;
        /// <summary>
        /// Heading above the body, filled from the titles array in ShowTopic.
        /// </summary>
        private readonly Label topicTitle;

        public HelpCenterForm()
        {
            Text = "Pulsar Yardım Merkezi — F1";
            StartPosition = FormStartPosition.CenterParent;
            MinimumSize = new Size(760, 540);
            Size = new Size(920, 660);
            BackColor = Color.FromArgb(9, 8, 18);
            ForeColor = Color.FromArgb(240, 237, 255);
            Font = new Font("Segoe UI", 10F);
            // With KeyPreview on, the form sees Escape first, even when the list or the text box
            // has focus.
            KeyPreview = true;
            KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Close();
                }
            };

            var header = new Panel { Dock = DockStyle.Top, Height = 82, BackColor = Color.FromArgb(18, 16, 32) };
            header.Controls.Add(new Label
            {
                Text = "◉  PULSAR YARDIM MERKEZİ",
                AutoSize = true,
                Location = new Point(24, 16),
                Font = new Font("Segoe UI Semibold", 17F, FontStyle.Bold),
                ForeColor = Color.FromArgb(240, 237, 255)
            });
            header.Controls.Add(new Label
            {
                Text = "Bir komutu unuttuğunda F1 her zaman burada.",
                AutoSize = true,
                Location = new Point(58, 51),
                ForeColor = Color.FromArgb(34, 211, 238)
            });
            Controls.Add(header);

            var topicPanel = new Panel { Dock = DockStyle.Left, Width = 225, Padding = new Padding(14, 16, 14, 16), BackColor = Color.FromArgb(14, 12, 27) };
            Controls.Add(topicPanel);
            topicPanel.Controls.Add(new Label
            {
                Text = "KONULAR",
                Dock = DockStyle.Top,
                Height = 35,
                ForeColor = Color.FromArgb(164, 157, 190),
                Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold)
            });
            // IntegralHeight is off so the filled list takes the exact leftover height instead of
            // shrinking to a whole number of 34-pixel rows.
            topics = new ListBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackColor = Color.FromArgb(14, 12, 27),
                ForeColor = Color.FromArgb(225, 222, 239),
                Font = new Font("Segoe UI Semibold", 10.5F),
                ItemHeight = 34,
                IntegralHeight = false
            };
            topics.Items.AddRange(new object[]
            {
                "01  İlk program",
                "02  Yazı ve değişkenler",
                "03  Koşullar",
                "04  Döngüler",
                "05  Hazır işlevler",
                "06  Klavye kısayolları",
                "07  Hataları anla"
            });
            // Clearing the selection sends -1 through this handler, and ShowTopic ignores that
            // value.
            topics.SelectedIndexChanged += (sender, e) => ShowTopic(topics.SelectedIndex);
            topicPanel.Controls.Add(topics);
            // WinForms docks controls from the back of the z-order to the front. Moving the Fill
            // list to the front makes it dock last, below the label that is docked to the top.
            topics.BringToFront();

            var contentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(28, 20, 24, 18), BackColor = Color.FromArgb(9, 8, 18) };
            Controls.Add(contentPanel);
            // Bringing the Fill panel to the front lets the header and the topic panel claim their
            // edges first, and the content panel fills whatever space is left.
            contentPanel.BringToFront();

            topicTitle = new Label
            {
                Dock = DockStyle.Top,
                Height = 50,
                Font = new Font("Segoe UI Semibold", 19F, FontStyle.Bold),
                ForeColor = Color.FromArgb(216, 180, 254)
            };
            contentPanel.Controls.Add(topicTitle);

            var footer = new Panel { Dock = DockStyle.Bottom, Height = 46, BackColor = Color.FromArgb(18, 16, 32) };
            contentPanel.Controls.Add(footer);
            footer.Controls.Add(new Label
            {
                Text = "ESC ile kapat",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(12, 0, 0, 0),
                ForeColor = Color.FromArgb(164, 157, 190)
            });
            var closeButton = new Button
            {
                Text = "ANLADIM",
                Dock = DockStyle.Right,
                Width = 118,
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(139, 92, 246),
                ForeColor = Color.White,
                Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold)
            };
            closeButton.FlatAppearance.BorderSize = 0;
            closeButton.Click += (sender, e) => Close();
            // The button is added after the label, so it sits further back in the z-order and
            // docks to the right first. The Fill label then takes only the remaining width.
            footer.Controls.Add(closeButton);

            content = new RichTextBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackColor = Color.FromArgb(13, 12, 25),
                ForeColor = Color.FromArgb(225, 222, 239),
                Font = new Font("Consolas", 11F),
                ReadOnly = true,
                WordWrap = true,
                DetectUrls = false,
                ScrollBars = RichTextBoxScrollBars.Vertical
            };
            contentPanel.Controls.Add(content);
            // At the front, the text box docks after the bottom footer and the top title, so it
            // fills only the space between them.
            content.BringToFront();

            // This must stay last. Setting the selection fires ShowTopic, which writes to
            // topicTitle and content, and both fields would still be null if this ran earlier.
            topics.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows one topic by index. The index is used directly on a seven-entry titles array, so
        /// any list entry added beyond index 6 without a matching title throws here.
        /// </summary>
        private void ShowTopic(int index)
        {
            // -1 means nothing is selected; returning keeps the current text on screen.
            if (index < 0)
            {
                return;
            }

            string[] titles =
            {
                "Beş dakikada ilk program",
                "Yazılar ve değişkenler",
                "Karar vermek: eger",
                "Tekrar etmek: döngüler",
                "Hazır işlevler",
                "Klavye kısayolları",
                "Hata mesajlarını okumak"
            };
            topicTitle.Text = titles[index];
            content.Text = TopicText(index);
            // Moving the caret to 0 and scrolling to it returns the view to the top. Otherwise a
            // long topic read to the bottom would leave the next topic scrolled partway down.
            content.SelectionStart = 0;
            content.ScrollToCaret();
        }

        /// <summary>
        /// Returns the body text for a topic, using \n line breaks inside one string per case.
        /// Indexes 0 to 5 have their own cases. Index 6, the last list entry, falls to default, as
        /// does any other value.
        /// </summary>
        private static string TopicText(int index)
        {
            switch (index)
            {
                case 0:
                    return "1. Ortadaki KOD alanına şunu yaz:\n\nisim = \"Ejder\"\nyaz \"Merhaba, \" + isim\n\n2. Sağ üstteki mor ÇALIŞTIR düğmesine bas.\n\n3. Sonucu alttaki ÇIKTI bölümünde gör.\n\n4. Ctrl + S ile programını .pls dosyası olarak kaydet.\n\n# işaretiyle başlayan satırlar açıklamadır ve çalıştırılmaz.";
                case 1:
                    return "EKRANA YAZMA\n\nyaz \"Pulsar çalışıyor\"\nyaz 10 + 5\n\nDEĞİŞKENLER\n\nisim = \"Ejder\"\npuan = 100\naktif = dogru\n\nyaz isim\nyaz \"Puanın: \" + metin(puan)\n\nMetinler tırnak içinde yazılır. Sayılar tırnak kullanılmadan yazılır.";
                case 2:
                    return "eger puan >= 50\n    yaz \"Tebrikler\"\ndegilse\n    yaz \"Yeniden dene\"\nson\n\nBİRDEN FAZLA SEÇENEK\n\neger enerji > 80\n    yaz \"Yüksek\"\ndegilse eger enerji > 30\n    yaz \"Normal\"\ndegilse\n    yaz \"Düşük\"\nson\n\nKarşılaştırmalar: ==  !=  >  <  >=  <=\nMantık kelimeleri: ve  veya  degil";
                case 3:
                    return "BELİRLİ SAYIDA TEKRAR\n\ntekrar 3\n    yaz \"Sinyal\"\nson\n\nKOŞUL DOĞRUYKEN TEKRAR\n\nsayac = 1\niken sayac <= 5\n    yaz sayac\n    sayac = sayac + 1\nson\n\ndur       Döngüyü hemen bitirir.\ndevam     Sonraki tekrara geçer.";
                case 4:
                    return "MATEMATİK\n\nyaz karekok(25)       # 5\nyaz mutlak(-8)        # 8\nyaz yuvarla(3.7)      # 4\nyaz enbuyuk(4, 9)     # 9\nyaz enkucuk(4, 9)     # 4\nyaz rastgele(10)\n\nMETİN\n\nyaz uzunluk(\"Pulsar\")\nyaz buyukharf(\"pulsar\")\nyaz kucukharf(\"PULSAR\")\n\nDÖNÜŞÜM\n\nsayi(\"42\")     Metni sayıya çevirir.\nmetin(42)       Sayıyı metne çevirir.";
                case 5:
                    return "F5                 Kodu çalıştır\nF1                 Bu yardım merkezini aç\nCtrl + S           Kaydet\nCtrl + Shift + S   Farklı kaydet\nCtrl + O           .pls dosyası aç\nCtrl + N           Yeni program\nEsc                Yardımı kapat\n\nDosya uzantısı: .pls\nÖrnek: ilk-programim.pls";
                // Default answers every index not matched above, not only 6. An out-of-range index
                // therefore gets this text instead of an error, while the titles lookup in
                // ShowTopic would already have thrown first.
                default:
                    return "Pulsar hata mesajında sorunlu satırı söyler:\n\nPulsar hatası [satır 4]: ...\n\nÖNCE ŞUNLARI KONTROL ET\n\n• Metinlerin başında ve sonunda tırnak var mı?\n• eger, tekrar ve iken blokları son ile kapanıyor mu?\n• Değişkeni kullanmadan önce değer verdin mi?\n• Komutları küçük harfle doğru yazdın mı?\n\nHata aldıysan kodu kaybetmezsin. Satırı düzeltip F5'e yeniden bas.";
            }
        }
    }
}
