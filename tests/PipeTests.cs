/*
 * Runs the pipe server on a background thread and drives it over its named pipe. It covers saving
 * and reading a property, a request larger than one read, error replies, the server closing each
 * connection after one reply, and shutdown through a named stop event.
 */
using System;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SafeQUIClient.NamedPipes;
using Xunit;

namespace SafeQUIClient.Tests
{
    public class PipeTests
    {
        [Fact]
        public void RequestsAreAnsweredOnThePipeUntilTheStopEvent()
        {
            // Background, so a server that ignores the stop event cannot keep the test process
            // alive.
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

            // The server ends each connection once it has replied.
            using (var pipe = new NamedPipeClientStream(".", "safeq_" + Environment.UserName, PipeDirection.InOut))
            {
                pipe.Connect(10000);
                byte[] request = Encoding.Unicode.GetBytes("ReadProperty\0Request\0name\0pin");
                MessageFrame.Write(pipe, request, 0, request.Length);
                MessageFrame.Read(pipe);
                // The read runs on a task so that a server which keeps the connection open fails
                // the wait after 10 seconds instead of hanging; -1 means the stream ended.
                var next = Task.Run(() => pipe.ReadByte());
                Assert.True(next.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(-1, next.Result);
            }

            var stop = EventWaitHandle.OpenExisting(@"Global\safeQClientWindowsStopEvent");
            stop.Set();
            try
            {
                Assert.True(server.Join(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                // Clears the named event so that a server started later in this process does not
                // stop at once.
                stop.Reset();
            }
        }
    }
}
