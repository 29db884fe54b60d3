using System;
using System.Threading;
using Xunit;

namespace SafeQUIClient.Tests
{
    public class PipeTests
    {
        [Fact]
        public void RequestsAreAnsweredOnThePipeUntilTheStopEvent()
        {
            var server = new Thread(new MainForm.PipeServer().Start) { IsBackground = true };
            server.Start();

            Assert.Equal("Response\nresult=OK\n", Client.Send("SaveProperty", "name=pin", "value=1234"));
            Assert.Equal("Response\npassword=1234\nresult=OK\n", Client.Send("ReadProperty", "name=pin"));
            Assert.Equal("Response\npassword=\nresult=Error\n", Client.Send("ReadProperty", "name=never-saved"));

            // A request longer than the server's 4096-byte read buffer arrives whole.
            string longValue = new string('x', 5000) + "\\nend";
            Client.Send("SaveProperty", "name=long", "value=" + longValue);
            Assert.Contains("password=" + longValue.Replace("\\n", "\n") + "\n", Client.Send("ReadProperty", "name=long"));

            Assert.StartsWith("Error\nerrorType=System.ApplicationException\nerrorMessage=", Client.Send("SaveProperty", "name=pin"));
            Assert.StartsWith("Error\nerrorType=System.Collections.Generic.KeyNotFoundException\n", Client.Send("NoSuchCommand"));

            var stop = EventWaitHandle.OpenExisting(@"Global\safeQClientWindowsStopEvent");
            stop.Set();
            try
            {
                Assert.True(server.Join(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                stop.Reset();
            }
        }
    }
}
