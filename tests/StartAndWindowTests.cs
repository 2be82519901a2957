/*
 * Checks the window's start state and its own close, minimize and drag handling. Each test drives
 * Form1 through Ui on the shared UI thread, using protected event methods in place of real user
 * input.
 */
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DaldaDor.Tests
{
    public class StartAndWindowTests
    {
        [Fact]
        public void Start_shows_the_titled_window_with_the_current_folder()
        {
            Ui.Run(async (form, messages) =>
            {
                await Ui.Loaded(form);
                Assert.Equal("Cities Skylines 2 + DLC Türkçe Yama V24", form.Text);
                // On load, the folder box is filled with the process's current directory.
                Assert.Equal(Directory.GetCurrentDirectory(), Ui.Get<TextBox>(form, "dosyakonumu").Text);
            });
        }

        [Fact]
        public void Close_picture_closes_the_window()
        {
            bool closed = false;
            Ui.Run(async (form, messages) =>
            {
                await Ui.Loaded(form);
                form.FormClosed += (s, e) => closed = true;
                // OnClick raises Click synchronously, so FormClosed has already fired when the
                // next line checks it.
                Ui.Raise(Ui.Get<PictureBox>(form, "kapatmabutonresmi"), "OnClick", System.EventArgs.Empty);
                Assert.True(closed);
            });
        }

        [Fact]
        public void Minimize_picture_minimizes_the_window()
        {
            Ui.Run(async (form, messages) =>
            {
                await Ui.Loaded(form);
                Ui.Raise(Ui.Get<PictureBox>(form, "altaalmabutonresmi"), "OnClick", System.EventArgs.Empty);
                // With no window manager under Xvfb the state read back from X stays Normal: Mono's
                // Form keeps the state asked for in its field window_state.
                var asked = typeof(Form).GetField("window_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(FormWindowState.Minimized, asked);
            });
        }

        [Fact]
        public void Left_button_drag_moves_the_window_and_stops_on_release()
        {
            Ui.Run(async (form, messages) =>
            {
                await Ui.Loaded(form);
                Point start = form.Location;
                Ui.Raise(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Ui.Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 30, 25, 0));
                // Pressing at (10,10) and moving to (30,25) moves the window by the same offset,
                // (20,15).
                Assert.Equal(new Point(start.X + 20, start.Y + 15), form.Location);

                Ui.Raise(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 30, 25, 0));
                // After release, a move with no button pressed must leave the location unchanged.
                Ui.Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 60, 60, 0));
                Assert.Equal(new Point(start.X + 20, start.Y + 15), form.Location);
            });
        }
    }
}
