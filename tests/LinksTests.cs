using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DaldaDor.Tests
{
    // Serves a links file and a sponsor image where tests/App.config points linkUrl, and counts the requests.
    public class LinksTests : IDisposable
    {
        private const string Address = "http://127.0.0.1:48123/";
        private readonly HttpListener listener = new HttpListener();
        private string[] lines;
        private int linkRequests;

        public LinksTests()
        {
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => listener.Close();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes GetContextAsync throw, which ends the loop; that is
                // how both Dispose and the fetch-failure test stop serving.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                byte[] body = null;
                if (context.Request.Url.AbsolutePath == "/links.txt")
                {
                    Interlocked.Increment(ref linkRequests);
                    // Joins with "\n"; `lines` must already be set, or Join throws on null.
                    body = Encoding.UTF8.GetBytes(string.Join("\n", lines));
                }
                else if (context.Request.Url.AbsolutePath == "/sponsor.png")
                {
                    // A 3×7 bitmap, so the test can recognise it by its size.
                    using (var image = new Bitmap(3, 7))
                    using (var png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        body = png.ToArray();
                    }
                }
                context.Response.KeepAlive = false;
                // Any other path, for example missing.png, gets a 404 with an empty body.
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static string[] Links(string sponsorImage) =>
            new[] { "discord", "youtube", "site", sponsorImage, "sponsor", "discord", "youtube", "site" }
                .Select((line, i) => i == 3 ? line : "ftp://links.example/" + line).ToArray();

        [Fact]
        public void Load_shows_the_sponsor_image_of_line_3_and_widens_the_window()
        {
            lines = Links(Address + "sponsor.png");
            var messages = Ui.Run(async (form, seen) =>
            {
                await Ui.Loaded(form);
                Assert.Equal(new Size(3, 7), Ui.Get<PictureBox>(form, "sponsorPictureBox").Image.Size);
                // With the image loaded the window is 270 pixels wider than the 1070-wide window
                // of the failing cases.
                Assert.Equal(new Size(1340, 625), form.Size);
            });
            Assert.Empty(messages);
        }

        [Fact]
        public void Load_keeps_the_narrow_window_when_the_sponsor_image_fails()
        {
            lines = Links(Address + "missing.png");
            var messages = Ui.Run(async (form, seen) =>
            {
                await Ui.Loaded(form);
                Assert.Null(Ui.Get<PictureBox>(form, "sponsorPictureBox").Image);
                // A 404 for the image leaves the picture empty and produces exactly one error
                // message.
                Assert.Equal(new Size(1070, 625), form.Size);
            });
            Assert.StartsWith("Sponsor görseli yüklenemedi: ", messages.Single());
        }

        [Fact]
        public void Load_says_so_when_the_links_file_cannot_be_fetched()
        {
            // Stops the server before the form loads, so the links fetch fails.
            listener.Close();
            var messages = Ui.Run(async (form, seen) =>
            {
                await Ui.Loaded(form);
                Assert.Equal(new Size(1070, 625), form.Size);
            });
            Assert.StartsWith("Link çekme hatası: ", messages.Single());
        }

        [Fact]
        public void Logos_and_banner_fetch_the_links_file_again()
        {
            lines = Links(Address + "sponsor.png");
            var messages = Ui.Run(async (form, seen) =>
            {
                await Ui.Loaded(form);
                // Loading fetches the links file once.
                Assert.Equal(1, linkRequests);
                foreach (var logo in new[] { "discordlogo", "youtubelogo", "sitelogo", "sponsorPictureBox" })
                    Ui.Raise(Ui.Get<PictureBox>(form, logo), "OnClick", EventArgs.Empty);
                // Each of the four clicks fetches the file again: 1 + 4 = 5.
                await Ui.Until(() => linkRequests == 5);
                await Task.Delay(200); // lines that are not http or https: nothing is handed to the browser
            });
            Assert.Empty(messages);
        }
    }
}
