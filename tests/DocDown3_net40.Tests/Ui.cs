/*
 * Helpers shared by the window tests: they find controls by name, pump messages while waiting,
 * answer modal windows and make temporary folders. A fixture serves documents from a local Python
 * site through http_proxy. Tests run one at a time because they share the INI files in the program
 * folder and one process-wide proxy variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocDown3_net40.Tests
{
    /// <summary>
    /// Drives the windows as a user would: finds controls by name and pumps messages while waiting.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// The trailing '/' is removed so that Bin + "/tklist.ini" has a single separator.
        /// </summary>
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches the whole control tree; Single throws unless exactly one control has the
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Pump(Func<bool> done)
        {
            // Polls every 10 ms for up to 60 s, running queued messages between checks.
            for (DateTime end = DateTime.Now.AddSeconds(60); !done(); Thread.Sleep(10))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs act on the next modal window once it opens.
        /// </summary>
        public static void WhenModal(Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // A WinForms timer ticks on the UI thread, so it still fires inside a modal
                // dialog's loop.
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (modal == null) return;
                // Disposed first, so act runs once even if it opens another modal window.
                timer.Dispose();
                act(modal);
            };
            timer.Start();
        }

        public static string TempDir()
        {
            // Format "N" gives 32 hex digits without hyphens.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>
    /// Starts stubs/site/site.py on a free port and points http_proxy at it.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        readonly Process site;

        public SiteFixture()
        {
            string root = Ui.Bin;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
            // Port 0 lets the system pick a free port, which is then released so the script can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            site = Process.Start(new ProcessStartInfo("python3", "stubs/site/site.py " + port + " stubs/site/docs")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // Blocks until the site prints its first line, so it is listening before any request.
            site.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            // Stops the site when the tests that share this fixture are done.
            site.Kill();
        }
    }
}
