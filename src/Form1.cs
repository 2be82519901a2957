using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DaldaDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set by a left-button press and cleared on release; while it is set, MouseMove moves the
        /// window by the pointer's offset from startPoint, which holds client coordinates of the
        /// press.
        /// </summary>
        private bool isDragging = false;
        private Point startPoint;
        /// <summary>
        /// A single static client serves the link list, the sponsor image and every later link
        /// fetch, so connections are reused across calls.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Read once per form from the app settings; GetLinks fetches it again on every call, so
        /// the link list is never cached and edits to it take effect on the next click.
        /// </summary>
        private string linkUrl = ConfigurationManager.AppSettings["linkUrl"];
        /// <summary>
        /// Shows Form2 as a splash for two seconds, wires the drag handlers and turns on double
        /// buffering before the designer controls are created.
        /// </summary>
        public Form1()
        {
            var splash = new Form2();
            splash.Show();
            // Blocks the UI thread, so the splash stays visible but does not repaint or respond
            // during the wait.
            System.Threading.Thread.Sleep(2000);
            splash.Hide();

            // These handlers belong to the form itself, so a drag only starts from areas of the
            // form that no child control covers.
            this.MouseMove += new MouseEventHandler(Form1_MouseMove);
            this.MouseDown += new MouseEventHandler(Form1_MouseDown);
            this.MouseUp += new MouseEventHandler(Form1_MouseUp);



            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            InitializeComponent();
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            }
        }

        /// <summary>
        /// Example: press at (100, 50), then move to (110, 55): deltaX is 10 and deltaY is 5, so
        /// the window shifts by that much. Because the window follows the pointer, the next event's
        /// client coordinates land back near startPoint.
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                int deltaX = e.X - startPoint.X;
                int deltaY = e.Y - startPoint.Y;

                this.Location = new Point(this.Location.X + deltaX, this.Location.Y + deltaY);
            }
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDragging = false;
            }
        }
        /// <summary>
        /// Starts at width 1070, which hides sponsorPictureBox because it sits at x 1073. The width
        /// grows to 1340 only when the sponsor image downloads and decodes.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            this.Size = new Size(1070, 625);
            this.Text = "Cities Skylines 2 + DLC Türkçe Yama V24";

            // Index 3 is zero-based, so this is the fourth line of the list. A missing line, a
            // blank line or a failed fetch all take the else branch and keep the narrow width.
            string imageUrl = await GetLinks(linkUrl, 3);
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                try
                {
                    using (var stream = await _httpClient.GetStreamAsync(imageUrl))
                    {
                        // Image.FromStream runs while the network stream is still open. A decode
                        // failure lands in the catch below, which keeps the narrow width and
                        // reports the error.
                        sponsorPictureBox.Image = Image.FromStream(stream);

                        this.Size = new Size(1340, 625);
                    }
                }
                catch (Exception ex)
                {
                    this.Size = new Size(1070, 625);
                    MessageBox.Show("Sponsor görseli yüklenemedi: " + ex.Message);
                }
            }
            else
            {
                this.Size = new Size(1070, 625);
            }

            // Hover efektleri
            discordlogo.MouseEnter += discordlogo_MouseEnter;
            // Hover handlers are attached here, after the sponsor fetch has been awaited, so hover
            // effects start only once that request has finished or failed.
            youtubelogo.MouseEnter += youtubelogo_MouseEnter;
            youtubelogo.MouseLeave += youtubelogo_MouseLeave;
            sitelogo.MouseEnter += sitelogo_MouseEnter;
            altkaplama.MouseEnter += altkaplama_MouseEnter;

            steamButton.MouseEnter += steamButton_MouseEnter;
            steamButton.MouseLeave += steamButton_MouseLeave;
            epicButton.MouseEnter += epicButton_MouseEnter;
            epicButton.MouseLeave += epicButton_MouseLeave;
            gamepassButton.MouseEnter += gamepassButton_MouseEnter;
            gamepassButton.MouseLeave += gamepassButton_MouseLeave;

            // Defaults the game folder to the process working directory until the user picks
            // another with dosyaseç.
            dosyakonumu.Text = Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Starts true and is cleared by oyunKontrol when no matching executable is found. The
        /// size-check branch leaves it as it was. Downloader turns it into the "1:" or "2:" prefix
        /// of the not-found message.
        /// </summary>
        static bool boyut = true;
        /// <summary>
        /// Returns true only when a file named exe exists somewhere under oyunKlasörü, at any
        /// depth, and the first match is at least dosyaBoyutu bytes long.
        /// </summary>
        private bool oyunKontrol(string oyunKlasörü, string exe, int dosyaBoyutu)
        {
            string[] FileArray;
            try
            {
                // Any exception from the recursive search, such as a missing folder or an
                // unreadable subfolder, is treated as an empty result rather than reported.
                FileArray = Directory.GetFiles(oyunKlasörü, exe, SearchOption.AllDirectories);
            }
            catch (Exception)
            {
                FileArray = new string[0];
            }
            var oyunPath = FileArray.FirstOrDefault();
            if(string.IsNullOrEmpty(oyunPath))
            {
                boyut = false;
                return false;
            }
            FileInfo info = new FileInfo(oyunPath);
            // With the threshold of 512000 that the callers pass, a 400000-byte match fails and a
            // 600000-byte match passes. Only the first match returned by the search is checked.
            if (info.Length < dosyaBoyutu) 
            {
                if (boyut)
                {
                    boyut = true;
                }
                return false;
            }

            return true;
        }

        private void altaalmabutonresmi_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void kapatmabutonresmi_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void dosyaseç_Click(object sender, EventArgs e)
        {
            using (var fileDialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
            {
                fileDialog.IsFolderPicker = true;
                fileDialog.EnsureFileExists = true; 
                // Cancelling the folder picker returns early and leaves the current folder text
                // unchanged.
                if (fileDialog.ShowDialog() != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok) return;
                dosyakonumu.Text = fileDialog.FileName;
            }
        }
        private static List<(string, string)> collectionArray = new List<(string, string)>();
        private void steamButton_Click(object sender, EventArgs e)
        {
            // Each name is the full manifest resource name. Downloader picks each file's
            // destination from the exact string, so a name added here also needs a case in
            // Downloader's switch.
            var resourceNames = new[]
            {
        "DaldaDor.en-US.json",
        "DaldaDor.i18n.json",
        "DaldaDor.cover_52.jpg",
        "DaldaDor.metadata.json",
        "DaldaDor.I18NEverywhere.json",
        "DaldaDor.CitiesSkylines2_YamaKaldır.exe"
    };

            var exeIsmi = "Cities2.exe";
            // Minimum executable size in bytes that oyunKontrol requires before the install goes
            // ahead.
            int exeboyut = 512000;

            // The two empty strings turn off the optional path rename step inside Downloader.
            Downloader(resourceNames, exeIsmi, exeboyut, "", "");
        }

        private void epicButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Türkçe yama bu platform için uyumlu değil veya oyun bu platformda bulunmuyor.", "Solmevo Çeviri");
        }

        private void gamepassButton_Click(object sender, EventArgs e)
        {
            var resourceNames = new[]
            {
        "DaldaDor.en-US.json",
        "DaldaDor.i18n.json",
        "DaldaDor.cover_52.jpg",
        "DaldaDor.metadata.json",
        "DaldaDor.I18NEverywhere.json",
        "DaldaDor.CitiesSkylines2_YamaKaldır.exe"
    };

            var exeIsmi = "Cities2.exe";
            int exeboyut = 512000;

            Downloader(resourceNames, exeIsmi, exeboyut, "", "");
        }

        /// <summary>
        /// Downloads the text at rawUrl and returns its line at zero-based index lineNumber. It
        /// returns null if the text has fewer lines, and shows a message box and returns null on
        /// any fetch or read failure.
        /// </summary>
        private async Task<string> GetLinks(string rawUrl, int lineNumber)
        {
            try
            {
                using (Stream stream = await _httpClient.GetStreamAsync(rawUrl))
                using (StreamReader reader = new StreamReader(stream))
                {
                    int i = 0;
                    while (i <= lineNumber)
                    {
                        string line = await reader.ReadLineAsync();
                        if (line == null)
                            return null;
                        if (i == lineNumber)
                            return line;
                        i++;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Link çekme hatası: " + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Async void event-style routine. It validates the game folder, copies each embedded
        /// resource to its destination, and reports success, then opens links 5, 6 and 7 from the
        /// link list. Errors for a single file are shown and skipped so the remaining files are
        /// still written.
        /// </summary>
        private async void Downloader(string[] resourceNames, string exeIsmi, int exeboyut, string isimdegistir, string degistirilecekolanisim)
        {
            if (oyunKontrol(dosyakonumu.Text, exeIsmi, exeboyut) == true)
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Reassigned per resource by the switch. A name with no matching case would reuse
                // the previous iteration's directory, or the empty string on the first one.
                string outputDirectory = string.Empty;

                foreach (var resourceName in resourceNames)
                {
                    switch (resourceName)
                    {
                        case "DaldaDor.i18n.json":
                            outputDirectory = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache",
                                "Mods", "mods_unmanaged", "9259_52"
                            );
                            break;
                        case "DaldaDor.cover_52.jpg":
                            outputDirectory = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache",
                                "Mods", "mods_unmanaged", "9259_52", ".metadata"
                            );
                            break;

                        case "DaldaDor.metadata.json":
                            outputDirectory = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache",
                                "Mods", "mods_unmanaged", "9259_52", ".metadata"
                            );
                            break;
                        case "DaldaDor.en-US.json":
                            outputDirectory = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache",
                                "Mods", "mods_subscribed", "75426_64", "Localization", "en-US", "Vanilla"
                                );
                            break;
                        case "DaldaDor.I18NEverywhere.json":
                            outputDirectory = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache",
                                "Mods", "mods_subscribed", "75426_64", "Localization", "en-US", "Mod"
                                );
                            break;
                        case "DaldaDor.CitiesSkylines2_YamaKaldır.exe":
                            // The uninstaller executable goes into the user-chosen game folder
                            // rather than the mod cache under the user profile.
                            outputDirectory = dosyakonumu.Text;
                            break;
                    }

                    string fileName = "";
                    string relativePath = "";

                    // None of the names passed by either install button contain '/', so the else
                    // branch runs and fileName is the full manifest name.
                    int lastSlash = resourceName.LastIndexOf('/');
                    if (lastSlash >= 0)
                    {
                        // Alt klasörlü kaynaklar
                        relativePath = resourceName.Replace("DaldaDor.", "");

                        fileName = resourceName.Substring(lastSlash + 1);
                    }
                    else
                    {
                        // Aynı dizindeki kaynaklar
                        fileName = resourceName;
                    }

                    // A missing resource is reported and skipped; the loop carries on with the
                    // next name.
                    using (Stream resourceStream = assembly.GetManifestResourceStream(fileName))
                    {
                        if (resourceStream == null)
                        {
                            MessageBox.Show("Kaynak bulunamadı: " + fileName, "Solmevo Çeviri");
                            continue;
                        }
                        try
                        {
                            string outputPath = "";
                            // Example: "DaldaDor.i18n.json" becomes "i18n.json", written into the
                            // directory chosen by the switch, which is created first if absent.
                            string nameWithoutNamespace = fileName.Replace("DaldaDor.", "");

                            if (lastSlash >= 0)
                            {
                                outputPath = Path.Combine(outputDirectory, relativePath);

                                string directory = Path.GetDirectoryName(outputPath);
                                if (!Directory.Exists(directory))
                                    Directory.CreateDirectory(directory);
                            }
                            else
                            {
                                // Alt klasör yoksa direkt klasöre yaz
                                outputPath = Path.Combine(outputDirectory, nameWithoutNamespace);

                                if (!Directory.Exists(outputDirectory))
                                    Directory.CreateDirectory(outputDirectory);
                            }

                            // Runs only when both strings are non-empty and replaces every
                            // occurrence of degistirilecekolanisim in the whole output path,
                            // directory parts included.
                            if (!string.IsNullOrEmpty(isimdegistir) && !string.IsNullOrEmpty(degistirilecekolanisim))
                            {
                                if (outputPath.Contains(degistirilecekolanisim))
                                {
                                    outputPath = outputPath.Replace(degistirilecekolanisim, isimdegistir);
                                }
                            }

                            if (File.Exists(outputPath))
                                File.Delete(outputPath);

                            using (FileStream fileStream = new FileStream(outputPath, FileMode.Create, FileAccess.Write))
                            {
                                resourceStream.CopyTo(fileStream);
                            }

                            // The en-US file is also written a second time, to a Localization
                            // folder under the unmanaged mods path. The rewind before that copy is
                            // needed because the first CopyTo left the stream at its end; without
                            // it the second file would be empty.
                            if (resourceName == "DaldaDor.en-US.json")
                            {
                                outputDirectory = Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                                    "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache",
                                    "Mods", "mods_unmanaged", "9259_52", "Localization", "en-US", "Vanilla"
                                    );

                                nameWithoutNamespace = fileName.Replace("DaldaDor.", "");

                                // Eğer relativePath tanımlıysa o yolu kullan (alt klasörlü)
                                if (lastSlash >= 0)
                                {
                                    outputPath = Path.Combine(outputDirectory, relativePath);

                                    string directory = Path.GetDirectoryName(outputPath);
                                    if (!Directory.Exists(directory))
                                        Directory.CreateDirectory(directory);
                                }
                                else
                                {
                                    if (!Directory.Exists(outputDirectory))
                                        Directory.CreateDirectory(outputDirectory);

                                    outputPath = Path.Combine(outputDirectory, nameWithoutNamespace);
                                }

                                // Aynı şekilde yaz
                                if (resourceStream.CanSeek)
                                    resourceStream.Position = 0;
                                using (FileStream fileStream = new FileStream(outputPath, FileMode.Create, FileAccess.Write))
                                {
                                    resourceStream.CopyTo(fileStream);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Erişim reddedildi. Bu hatayı almaya devam ediyorsanız discorddan ulaşın. Hata: " + ex.Message, "Solmevo Çeviri");
                            continue;
                        }
                    }
                }

                // Shown once the loop ends, even if some files were skipped; those were already
                // reported one by one.
                MessageBox.Show("Türkçe yama kuruldu!", "Solmevo Çeviri");
                System.Threading.Thread.Sleep(750);
                string Discord = await GetLinks(linkUrl, 5);
                if (!string.IsNullOrEmpty(Discord))
                    OpenWebLink(Discord);

                string yt = await GetLinks(linkUrl, 6);
                if (!string.IsNullOrEmpty(yt))
                    OpenWebLink(yt);

                string web = await GetLinks(linkUrl, 7);
                if (!string.IsNullOrEmpty(web))
                    OpenWebLink(web);
            }
            else
            {
                // The prefix only reflects the boyut flag that oyunKontrol sets. The same text
                // appears whether the executable was missing or too small.
                string message = boyut ? "1: Oyun bulunamadı!" : "2: Oyun bulunamadı!";
                MessageBox.Show(message, "Solmevo Çeviri");
            }
        }

        /// <summary>
        /// Grows the logo from its designer size of 48 to 50 on hover. For discordlogo and
        /// sitelogo, the size is restored when the pointer enters altkaplama rather than on their
        /// own MouseLeave.
        /// </summary>
        private void discordlogo_MouseEnter(object sender, EventArgs e)
        {
            discordlogo.Size = new Size(50, 50);
        }

        private void youtubelogo_MouseEnter(object sender, EventArgs e)
        {
            youtubelogo.Size = new Size(50, 50);
        }

        private void youtubelogo_MouseLeave(object sender, EventArgs e)
        {
            youtubelogo.Size = new Size(48, 48);
        }

        private void sitelogo_MouseEnter(object sender, EventArgs e)
        {
            sitelogo.Size = new Size(50, 50);
        }

        private void altkaplama_MouseEnter(object sender, EventArgs e)
        {
            discordlogo.Size = new Size(48, 48);
            sitelogo.Size = new Size(48, 48);
        }

        private void steamButton_MouseEnter(object sender, EventArgs e)
        {
            steamButton.FlatAppearance.BorderSize = 1;
            // The transparent text lets the button's background image show without the caption
            // while hovered; MouseLeave brings back the border-less Gray look.
            steamButton.ForeColor = Color.Transparent;
        }

        private void steamButton_MouseLeave(object sender, EventArgs e)
        {
            steamButton.FlatAppearance.BorderSize = 0;
            steamButton.ForeColor = Color.Gray;
        }

        private void epicButton_MouseEnter(object sender, EventArgs e)
        {
            epicButton.FlatAppearance.BorderSize = 1;
            epicButton.ForeColor = Color.Transparent;
        }

        private void epicButton_MouseLeave(object sender, EventArgs e)
        {
            epicButton.FlatAppearance.BorderSize = 0;
            epicButton.ForeColor = Color.Gray;
        }

        private void gamepassButton_MouseEnter(object sender, EventArgs e)
        {
            gamepassButton.FlatAppearance.BorderSize = 1;
            gamepassButton.ForeColor = Color.Transparent;
        }

        private void gamepassButton_MouseLeave(object sender, EventArgs e)
        {
            gamepassButton.FlatAppearance.BorderSize = 0;
            gamepassButton.ForeColor = Color.Gray;
        }

        private async void discordlogo_Click(object sender, EventArgs e)
        {
            string Discord = await GetLinks(linkUrl,0);
            if (!string.IsNullOrEmpty(Discord))
                OpenWebLink(Discord);
        }

        private async void youtubelogo_Click(object sender, EventArgs e)
        {
            string yt = await GetLinks(linkUrl, 1);
            if (!string.IsNullOrEmpty(yt))
                OpenWebLink(yt);
        }

        private async void sitelogo_Click(object sender, EventArgs e)
        {
            string web = await GetLinks(linkUrl, 2);
            if (!string.IsNullOrEmpty(web))
                OpenWebLink(web);
        }

        private async void sponsorPictureBox_Click(object sender, EventArgs e)
        {
            string sponsors = await GetLinks(linkUrl, 4);
            if (!string.IsNullOrEmpty(sponsors))
                OpenWebLink(sponsors);
        }

        /// <summary>
        /// Trims the link and opens it only when it parses as an absolute http or https URI.
        /// Anything else is ignored with no message.
        /// </summary>
        private static void OpenWebLink(string link)
        {
            if (Uri.TryCreate(link.Trim(), UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                // UseShellExecute lets the shell open the URL with the default browser instead of
                // trying to run it as a program.
                Process.Start(new ProcessStartInfo { FileName = uri.AbsoluteUri, UseShellExecute = true });
            }
        }
    }
}
