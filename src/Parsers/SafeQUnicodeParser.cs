using System;
using System.Collections.Generic;
using System.Text;

namespace SafeQUIClient.Parsers
{
    /// <summary>
    /// UTF-16LE text whose fields are separated by U+0000: the name, the type, then each key and
    /// its value in turn. Values may hold any other character, newlines included.
    /// </summary>
    public class SafeQUnicodeParser : IParser
    {
        private const char separator = '\0';

        public Message GetMessageFromBytes(byte[] bytes)
        {
            string[] fields = Encoding.Unicode.GetString(bytes).Split(separator);
            // A name and a type, then whole key/value pairs; anything else is no message.
            if (fields.Length < 2 || fields.Length % 2 != 0)
                throw new FormatException("The message is malformed");

            var contents = new Dictionary<string, string>();
            for (int i = 2; i < fields.Length; i += 2)
                contents.Add(fields[i], fields[i + 1]);

            return new Message(fields[0], (MessageType)Enum.Parse(typeof(MessageType), fields[1]), contents);
        }

        public byte[] GetBytesFromMessage(Message message)
        {
            var text = new StringBuilder(message.Name).Append(separator).Append(message.MessageType);
            foreach (var pair in message.MessageContents)
                text.Append(separator).Append(pair.Key).Append(separator).Append(pair.Value);
            return Encoding.Unicode.GetBytes(text.ToString());
        }
    }
}
