using System.Collections.Generic;

namespace SafeQUIClient.Parsers
{
    public enum MessageType
    {
        Request,
        Response,
        Error
    }

    /// <summary>
    /// One message on the pipe: its name, its type and its key/value contents in the order they
    /// came.
    /// </summary>
    public class Message
    {
        private readonly string name;
        private readonly MessageType messageType;
        private readonly Dictionary<string, string> messageContents;

        public string Name
        {
            get { return name; }
        }

        public MessageType MessageType
        {
            get { return messageType; }
        }

        public Dictionary<string, string> MessageContents
        {
            get { return messageContents; }
        }

        public Message(string name, MessageType messageType, Dictionary<string, string> messageContents)
        {
            this.name = name;
            this.messageType = messageType;
            this.messageContents = messageContents;
        }
    }
}
