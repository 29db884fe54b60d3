/*
 * Reads strings from the executable's string table by number. Also checks that ResourceMessage
 * resolves its numbered caption the same way and returns the pressed button as its result.
 */
using Xunit;
using static SafeQUIClient.Tests.Client;

namespace SafeQUIClient.Tests
{
    public class ResourceMessageTests
    {
        [Fact]
        public void StringTableIsReadFromTheExe()
        {
            var resources = new Win32Resources.Resources();
            Assert.Equal("This field cannot be empty", resources.GetString(1));
            Assert.Equal("TorleTec SafeQ", resources.GetString(2));
            Assert.Equal("Password", resources.GetString(26));
            // An unknown number yields an empty string rather than an exception.
            Assert.Equal("", resources.GetString(999));
        }

        [Fact]
        public void ResourceMessageShowsTheNumberedTexts()
        {
            string caption = null;
            // captionText=2 is a string number, so the caption must equal GetString(2).
            var reply = Request("ResourceMessage", d => { caption = d.Text; Press(d, "Cancel"); },
                "captionText=2", "text=24", "buttons=1", "icon=64");
            Assert.Equal("TorleTec SafeQ", caption);
            Assert.Equal("Cancel", reply.MessageContents["result"]);
        }
    }
}
