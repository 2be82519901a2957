/*
 * Test helpers used by every test class. Run shows one Form1 per test and returns the message
 * texts collected while it ran. Scripts first await Loaded, then use Get and Raise to reach
 * Form1's private controls and protected handlers, and Until to poll for results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DaldaDor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DaldaDor.Tests
{
    // Shows Form1 on one STA thread with its own message loop, kept for the whole run (Mono posts every
    // await's continuation to the first UI thread), and runs the test's script once the window is shown.
    // Message boxes are closed as they come; their texts are collected.
    internal static class Ui
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Started once, on the first use of Ui; every test shares this one thread and loop.
        /// </summary>
        private static readonly SynchronizationContext uiThread = StartUiThread();
        /// <summary>
        /// Replaced by each Run with that test's list, so the closer timer adds to the current test
        /// only.
        /// </summary>
        private static List<string> messages = new List<string>();

        private static SynchronizationContext StartUiThread()
        {
            var ready = new TaskCompletionSource<SynchronizationContext>();
            var thread = new Thread(() =>
            {
                var closer = new System.Windows.Forms.Timer { Interval = 50 };
                closer.Tick += (s, e) =>
                {
                    // Every 50 ms, finds open message boxes by their type name, records their text
                    // from a private field, then closes them so blocking Show calls return.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        messages.Add((string)box.GetType().GetField("msgbox_text", Hidden).GetValue(box));
                        box.Close();
                    }
                };
                closer.Start();
                var context = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(context);
                // The context is installed on this thread before it is handed out, so posted work
                // runs in this thread's loop.
                ready.SetResult(context);
                // Runs without a main form, so the loop keeps going after each test's form closes.
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks the first caller until the UI thread's context is ready.
            return ready.Task.Result;
        }

        public static List<string> Run(Func<Form1, List<string>, Task> script)
        {
            var seen = new List<string>();
            var done = new TaskCompletionSource<bool>();
            uiThread.Post(_ =>
            {
                messages = seen;
                var form = new Form1();
                form.Shown += async (s, e) =>
                {
                    // An assertion failing inside the script reaches the test thread through
                    // SetException.
                    try { await script(form, seen); done.SetResult(true); }
                    catch (Exception ex) { done.SetException(ex); }
                    // The script may already have closed the form, as the close-picture test does.
                    if (!form.IsDisposed) form.Close();
                };
                form.Show();
            }, null);
            // The test thread blocks here; a script still running after one minute fails the test.
            Assert.True(done.Task.Wait(TimeSpan.FromMinutes(1)), "timed out");
            return seen;
        }

        public static async Task Until(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                await Task.Delay(50);
            }
        }

        /// <summary>
        /// Reads a private Form1 field by name, e.g. Get&lt;TextBox&gt;(form, "dosyakonumu").
        /// </summary>
        public static T Get<T>(Form1 form, string field) => (T)typeof(Form1).GetField(field, Hidden).GetValue(form);

        // Raises a control's event as a click or a mouse action of the user would.
        public static void Raise(Control control, string handler, EventArgs args) =>
            typeof(Control).GetMethod(handler, Hidden).Invoke(control, new object[] { args });

        /// <summary>
        /// The form fills the folder box during loading, so a non-empty box marks the load as
        /// finished.
        /// </summary>
        public static Task Loaded(Form1 form) => Until(() => Get<TextBox>(form, "dosyakonumu").Text != "");
    }
}
