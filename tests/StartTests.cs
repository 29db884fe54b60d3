/*
 * Launches the built client under Mono as a separate process and watches its log in the temp
 * folder. A normal start must log and then answer on its pipe, while a lock file beside the
 * executable must make it exit. The tray test builds a MainForm in process and reaches its private
 * menu through reflection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SafeQUIClient.Tests
{
    public class StartTests
    {
        static readonly string folder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
        static readonly string log = Path.Combine(Path.GetTempPath(), "GardaTra", "Printers", "SafeQClientUI.log");

        static Process Start()
        {
            // UseShellExecute must be off for environment variables to be set, and MONO_IOMAP
            // applies to this child process only.
            var start = new ProcessStartInfo("mono", "SafeQUIClient.exe") { WorkingDirectory = folder, UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        static string WaitForLog(string text)
        {
            // Polls every 200 ms up to 100 times, about 20 seconds, and returns the whole log once
            // it contains the text; a missing log reads as empty.
            for (int i = 0; i < 100; i++)
            {
                Thread.Sleep(200);
                string written = File.Exists(log) ? File.ReadAllText(log) : "";
                if (written.Contains(text))
                    return written;
            }
            throw new TimeoutException("The log never said: " + text);
        }

        [Fact]
        public void ClientStartsLogsAndListensOnItsPipe()
        {
            // Deleting the log first keeps text from an earlier run from satisfying the wait, and
            // lets StartsWith check the first logged line.
            File.Delete(log);
            using (Process client = Start())
            {
                try
                {
                    Assert.StartsWith("SafeQ Client is starting....", WaitForLog("Pipe Name: "));
                    Thread.Sleep(500);
                    Assert.Equal("Response\nresult=OK\n", Client.Send("SaveProperty", "name=started", "value=yes"));
                }
                finally
                {
                    // Killed in finally so that the child does not outlive a failed assertion.
                    client.Kill();
                }
            }
        }

        [Fact]
        public void LockFileStopsTheStart()
        {
            string lockFile = Path.Combine(folder, "lock");
            File.WriteAllText(lockFile, "");
            try
            {
                using (Process client = Start())
                {
                    Assert.True(client.WaitForExit(20000));
                }
                Assert.Contains("Client start is prohibited by existing lock file", File.ReadAllText(log));
            }
            finally
            {
                // Removed in finally so that later starts from this folder are not blocked.
                File.Delete(lockFile);
            }
        }

        [Fact]
        public void TrayMenuShowsTheVersion()
        {
            using (var form = new MainForm())
            {
                var menu = (ContextMenuStrip)typeof(MainForm).GetField("contextMenuStrip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                menu.Show(0, 0);
                Assert.Equal("Version: 1.2", menu.Items[0].Text);
                menu.Close();

                string text = null;
                // Polls for the first visible form other than MainForm, then reads its caption and
                // presses OK through Invoke on that form's thread.
                new Thread(() =>
                {
                    Form box = null;
                    while (box == null)
                    {
                        Thread.Sleep(200);
                        box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !(f is MainForm));
                    }
                    Thread.Sleep(500);
                    box.Invoke((Action)(() => { text = box.Text; Client.Press(box, "OK"); }));
                }) { IsBackground = true }.Start();
                // The assertion after this relies on the click returning only after the box is
                // closed.
                menu.Items[0].PerformClick();
                Assert.Equal("Version information", text);
            }
        }
    }
}
