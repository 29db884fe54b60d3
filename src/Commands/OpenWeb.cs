/*
 * Opens a URL in a browser dialog on its own STA thread and queues requests so that one window
 * runs at a time. Execute turns the command's settings into a WebWorkItem and hands it to
 * WebTimer. WebTimer starts the first item at once, plus a 200 ms timer that starts the next
 * queued item whenever the window thread has ended. When BlockingWindow is set, Execute waits in
 * GetBrowserResult until the queue empties and the current window thread finishes, then takes the
 * text the dialog left in windowThreadResult.
 */
using System;
using System.Threading;
using SafeQUIClient.Dialogs;
using SafeQUIClient.Resources;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class OpenWeb : Command
    {
        private CommandResult result;

        public override CommandResult Result
        {
            get { return result; }
        }

        public string Link
        {
            get { return link; }
            set { link = value; }
        }
        private string link = "";

        public string BrowserPath
        {
            get { return browserPath; }
            set { browserPath = value; }
        }
        private string browserPath = "";

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }
        /// <summary>
        /// Read as milliseconds by the queue check; 600000 ms is ten minutes.
        /// </summary>
        private int timeout = 600000;

        public int WindowWidth
        {
            get { return windowWidth; }
            set { windowWidth = value; }
        }
        /// <summary>
        /// 0 keeps the dialog's designed width, because SetSize changes only nonzero sides; the
        /// same holds for the height.
        /// </summary>
        private int windowWidth = 0;

        public int WindowHeight
        {
            get { return windowHeight; }
            set { windowHeight = value; }
        }
        private int windowHeight = 0;

        public bool BlockingWindow
        {
            get { return blockingWindow; }
            set { blockingWindow = value; }
        }
        private bool blockingWindow = false;

        public string WebResponse
        {
            get { return webResponse; }
            set { webResponse = value; }
        }
        private string webResponse = "";

        public override void Execute()
        {
            // Replaces the placeholder with the first two characters of the UI culture name, e.g.
            // "de-DE" gives "de".
            string url = link.Replace("%%%lang%%%", Thread.CurrentThread.CurrentUICulture.ToString().Substring(0, 2));
            WebTimer.WebWorkItem workItem;
            workItem.Timeout = timeout;
            workItem.URL = url;
            workItem.WindowWidth = windowWidth;
            workItem.WindowHeight = windowHeight;
            workItem.WebBrowser = browserPath;
            // Time marks when the request was queued; TimerCallback drops the item if it has
            // waited longer than Timeout milliseconds.
            workItem.Time = DateTime.Now;
            WebTimer.AddWorkItem(workItem);

            // A non-blocking call returns at once with WebResponse unchanged and Result OK, while
            // its window may still be waiting in the queue.
            if (BlockingWindow)
                WebResponse = WebTimer.GetBrowserResult();

            result = CommandResult.OK;
        }

        private class WebBrowserDialogThreadParam
        {
           public string URL;
           public int WindowWidth, WindowHeight;
        } 

        /// <summary>
        /// Runs on the thread StartThread creates, which sets the STA apartment that the WebBrowser
        /// control requires.
        /// </summary>
        [STAThread]
        static void WebBrowserDialogThread(Object threadParam)
        {
            WebDialog browserWindow = new WebDialog();
            WebBrowserDialogThreadParam param = threadParam as WebBrowserDialogThreadParam;

            browserWindow.SetSize(param.WindowWidth, param.WindowHeight);

            Console.WriteLine("Navigating to URL: " + param.URL);
            browserWindow.Navigate(param.URL);

            // Pumps messages with DoEvents until the page reports Complete, the form is disposed,
            // or 30 seconds pass, so a stalled page still reaches the checks below.
            int TIMEOUT_SECONDS = 30;
            DateTime startTime = DateTime.Now;
            while (!browserWindow.IsPageComplete())
            {
                System.Windows.Forms.Application.DoEvents();

                if (browserWindow.IsDisposed || (DateTime.Now - startTime).TotalSeconds > TIMEOUT_SECONDS)
                {
                    break;
                }                
            }

            // A disposed form only logs a cancel. A successful navigation shows the dialog modally
            // only if the browser allows display. A failed one shows an error box naming the URL.
            if (browserWindow.IsDisposed)
                Console.WriteLine("Navigation cancelled due to server request");
            else if (browserWindow.IsNavigationSuccessfull())
            {
                if (browserWindow.IsDisplayBrowserEnabled())
                {
                    Console.WriteLine("Navigation successful");

                    Program.MySetForegroundWindow(browserWindow.Handle);
                    browserWindow.ShowDialog();
                }
                else
                    Console.WriteLine("Navigation cancelled due to server request");
            }
            else
            {
                Console.WriteLine("Navigation error");
                string title = Resource.ResourceManager.GetString("TorleTecSafeQ");
                Program.MessageBoxShow(null, Resource.ResourceManager.GetString("NavigationError") + ": " + param.URL, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The dialog's Result is set in its FormClosed handler; if the dialog was never shown,
            // it stays empty. Each window overwrites the previous result.
            lock (windowThreadResult)
                windowThreadResult = browserWindow.Result;

            browserWindow.Dispose();
            Program.ReduceMemoryConsumption();
        }

        static string windowThreadResult = "";

            static class WebTimer
            {
                public struct WebWorkItem
                {
                    public int Timeout;
                    public string WebBrowser;
                    public string URL;
                    public int WindowWidth, WindowHeight;
                    public DateTime Time;
                }

                /// <summary>
                /// windowThread is the latest window thread and workItemList holds waiting items;
                /// both are shared between callers and the timer.
                /// </summary>
                static Thread windowThread;
                static System.Collections.Generic.List<WebWorkItem> workItemList;
                static System.Timers.Timer timer;

                static void StartThread(WebWorkItem item)
                {
                    WebBrowserDialogThreadParam param = new WebBrowserDialogThreadParam();
                    param.URL = item.URL;
                    param.WindowWidth = item.WindowWidth;
                    param.WindowHeight = item.WindowHeight;

                    windowThread = new Thread(WebBrowserDialogThread);
                    windowThread.SetApartmentState(ApartmentState.STA);
                    windowThread.Start(param);
                }

                static void StartTimer()
                {
                    // Elapsed fires on thread-pool threads, which is why TimerCallback takes the
                    // list lock.
                    timer = new System.Timers.Timer(200); // start timer check for item every 200 ms
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerCallback);
                    timer.Enabled = true;
                }
                
                static void TimerCallback(object sender, System.Timers.ElapsedEventArgs e)
                {
                    lock (workItemList)
                    {
                        // Returns while a window is open, so windows never overlap.
                        if (windowThread.IsAlive)
                            return;
                        if (workItemList.Count < 1)
                            return;

                        // Discards stale items from the front and starts at most one fresh item.
                        // For example, an item queued 700000 ms ago with Timeout 600000 is removed
                        // without ever opening a window.
                        while (workItemList.Count > 0)
                        {
                            WebWorkItem item = workItemList[0];
                            workItemList.RemoveAt(0);

                            if ((DateTime.Now - item.Time).TotalMilliseconds < item.Timeout)
                            {
                                StartThread(item);
                                break;
                            }

                        }
                    }
                }

                public static void AddWorkItem(WebWorkItem item)
                {
                    // The first call creates the list and starts its window at once, with no
                    // queueing or age check. Later calls only append, leaving the timer to start
                    // them.
                    if (workItemList == null)                
                    { 
                        workItemList = new System.Collections.Generic.List<WebWorkItem>();                    
                        StartThread(item);
                        StartTimer();
                    }
                    else
                        lock (workItemList)
                            workItemList.Add(item);
                }

                /// <summary>
                /// Polls every 50 ms until no items wait, then joins the current window thread
                /// while holding the list lock, so the timer cannot start another window before the
                /// result is read.
                /// </summary>
                public static string GetBrowserResult()
                {
                    while (true)
                    {
                        lock (workItemList)
                        {
                            if (workItemList.Count == 0)
                            {
                                windowThread.Join();
                                lock (windowThreadResult)
                                {
                                    return windowThreadResult;
                                }
                            }
                        }
                        
                        Thread.Sleep(TimeSpan.FromMilliseconds(50));
                    }
                }
            }    }
}
