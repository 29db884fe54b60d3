/*
 * Exercises the Unicode message format with a full encode and decode round trip, and checks that
 * malformed raw requests are rejected before any reply is built.
 */
using System;
using System.Linq;
using System.Text;
using SafeQUIClient.Parsers;
using Xunit;

namespace SafeQUIClient.Tests
{
    public class ParserTests
    {
        [Fact]
        public void ValuesAndKeyOrderSurviveTheRoundTrip()
        {
            var parser = new SafeQUnicodeParser();
            // The values carry an extra "=", "#" separators, newlines and an empty value, and
            // button_2 comes before button_1. The ordered list comparison therefore fails if the
            // parser sorts keys or splits values.
            var sent = new Message("DisplayGenericDialog", MessageType.Request,
                Client.Pairs(new[] { "button_2=B", "button_1=A=1", "project1=7#Sales#S01", "PriceValues=P1\n1.20\n", "empty=" }));

            var got = parser.GetMessageFromBytes(parser.GetBytesFromMessage(sent));

            Assert.Equal("DisplayGenericDialog", got.Name);
            Assert.Equal(MessageType.Request, got.MessageType);
            Assert.Equal(sent.MessageContents.ToList(), got.MessageContents.ToList());
        }

        [Fact]
        public void UnparsableRequestGetsNoReply()
        {
            var handler = new MainForm.MessageHandler();
            Assert.Throws<FormatException>(() => handler.Handle(Encoding.Unicode.GetBytes("SaveProperty\0Request\0name")));
            Assert.ThrowsAny<ArgumentException>(() => handler.Handle(Encoding.Unicode.GetBytes("SaveProperty\0Question")));
        }
    }
}
