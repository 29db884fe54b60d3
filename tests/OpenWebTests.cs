/*
 * Checks that an OpenURL request with a blocking window still replies when its page cannot load.
 * The dialog's caption is captured before it is closed, and console output is captured to confirm
 * the navigation attempt and its error.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;
using static SafeQUIClient.Tests.Client;

namespace SafeQUIClient.Tests
{
    public class OpenWebTests
    {
        [Fact]
        public void BlockingPageThatNeverLoadsRepliesAfterTheNavigationError()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(log));
            string caption = null;
            try
            {
                var reply = Request("OpenURL", d => { caption = d.Text; Press(d, "OK"); },
                    "link=http://localhost:9/%%%lang%%%/page", "browserPath=", "timeout=600000",
                    "windowWidth=400", "windowHeight=300", "blockingWindow=1");
                Assert.Equal("OK", reply.MessageContents["result"]);
                Assert.Equal("", reply.MessageContents["webResponse"]);
            }
            finally
            {
                // Restored in finally so that later tests write to the real console even when an
                // assertion here fails.
                Console.SetOut(console);
            }
            Assert.Equal("TorleTec SafeQ", caption);
            Assert.Contains("Navigating to URL: http://localhost:9/de/page", log.ToString());
            Assert.Contains("Navigation error", log.ToString());
        }
    }
}
