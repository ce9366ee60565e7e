/*
 * Hosts the program for the tests on one background STA thread that runs queued actions in order,
 * as the UI thread would. Ui queues a test there and blocks the caller until it finishes,
 * rethrowing its failure. Main creates and shows FMain once for all tests and waits until its hub
 * connection is up. The other helpers reach controls and private handlers by name, pump messages
 * while polling, close message boxes, draw test pictures and read the file where sent SMS land.
 * All of this is shared static state, hence the assembly turns off parallel runs.
 */
using Microsoft.AspNetCore.SignalR.Client;
using OCR;
using OCR.Forms;
using Sunny.UI;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OCR.Tests
{
    /// <summary>The program as it starts, shared by the tests, with what they use to drive it.</summary>
    static class App
    {
        static FMain main;
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static App()
        {
            // Background, so the process can exit while the thread waits for more work.
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            // Must be set before Start; windows, the clipboard and common dialogs need a
            // single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs a test on the one thread that holds all the windows, as the program's own UI thread does.</summary>
        public static void Ui(Action test)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    // The exception is captured rather than thrown so that done is always set, and
                    // Capture keeps its original stack trace for the rethrow on the calling
                    // thread.
                    try { test(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        public static FMain Main
        {
            get
            {
                if (main == null)
                {
                    // Show raises Load, which reads app.ini and starts the connection awaited
                    // below; later calls reuse this window.
                    main = new FMain();
                    main.Show();
                    Wait(() => GlobalVarAndFunc._connection.State == HubConnectionState.Connected);
                }
                return main;
            }
        }

        /// <summary>
        /// Searches all nested controls; Single throws when the name is missing or used twice.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Only non-public instance methods are found, such as event handlers; an overloaded name
        /// makes GetMethod throw.
        /// </summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        public static void Wait(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < until, "timed out");
                // The test blocks the one UI thread, so messages are pumped here by hand; after 60
                // seconds the assert fails.
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>Runs the action and answers the text of the UIMessageBox that it shows, closing it; null if none.</summary>
        public static string Answer(Action action)
        {
            string text = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // This timer ticks on this thread only while messages are pumped, such as inside
                // the modal loop of a box the action opens; each tick reads the box's single Label
                // and closes it, so with several boxes the last one's text is returned.
                timer.Tick += (s, e) =>
                {
                    UIMessageBox box = Application.OpenForms.OfType<UIMessageBox>().FirstOrDefault();
                    if (box == null) return;
                    text = box.Controls.OfType<Label>().Single().Text;
                    box.Close();
                };
                timer.Start();
                action();
            }
            return text;
        }

        /// <summary>A PNG with the given text in large black letters on white.</summary>
        public static string Picture(string text)
        {
            // A fresh name per call, so pictures never collide; the files are left in the temp
            // folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (Bitmap bmp = new Bitmap(700, 120))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 40))
            {
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Black, 15, 25);
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        public static string[] PhoneFile()
        {
            string file = Environment.GetEnvironmentVariable("SMS_PHONE_FILE");
            // With SMS_PHONE_FILE unset, File.Exists(null) is false and the result is empty.
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        public static User HubUser(string phone) => GlobalVarAndFunc._connection.InvokeAsync<User>("Login", phone).Result;
    }
}
