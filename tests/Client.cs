using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SafeQUIClient.Parsers;
using Message = SafeQUIClient.Parsers.Message;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SafeQUIClient.Tests
{
    /// <summary>
    /// Sends requests through the client's own MessageHandler, and answers the dialog a request
    /// shows the way a user would.
    /// </summary>
    static class Client
    {
        static readonly SafeQUnicodeParser parser = new SafeQUnicodeParser();

        public static Dictionary<string, string> Pairs(string[] pairs)
        {
            return pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));
        }

        /// <summary>
        /// Handles the request; answer, when given, runs on the dialog's own thread once it shows.
        /// </summary>
        public static Message Request(string name, Action<Form> answer, params string[] pairs)
        {
            if (answer != null)
                new Thread(() => { Form dialog = WaitForDialog(); dialog.Invoke(answer, dialog); }) { IsBackground = true }.Start();
            byte[] request = parser.GetBytesFromMessage(new Message(name, MessageType.Request, Pairs(pairs)));
            return parser.GetMessageFromBytes(new MainForm.MessageHandler().Handle(request));
        }

        /// <summary>
        /// Runs the sender, as the README does, and returns what it printed.
        /// </summary>
        public static string Send(params string[] args)
        {
            var start = new ProcessStartInfo("mono", "sender.exe " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = Path.GetDirectoryName(typeof(Client).Assembly.Location),
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using (Process sender = Process.Start(start))
            {
                string output = sender.StandardOutput.ReadToEnd();
                sender.WaitForExit();
                return output;
            }
        }

        static Form WaitForDialog()
        {
            for (int i = 0; i < 600; i++)
            {
                Thread.Sleep(100);
                Form dialog = null;
                try
                {
                    dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is MainForm) && f.Visible);
                }
                catch (InvalidOperationException)
                {
                }
                if (dialog != null)
                {
                    // Lets the dialog's Shown handler set its texts first.
                    Thread.Sleep(500);
                    return dialog;
                }
            }
            throw new TimeoutException("No dialog was shown");
        }

        public static T Find<T>(Form dialog, string name) where T : Control
        {
            return (T)dialog.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Presses the button that shows this text.
        /// </summary>
        public static void Press(Form dialog, string text)
        {
            All(dialog).OfType<Button>().First(b => b.Text == text && b.Visible).PerformClick();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
