namespace SafeQUIClient.Parsers
{
    /// <summary>
    /// Turns the bytes of a pipe message into a Message and back.
    /// </summary>
    public interface IParser
    {
        Message GetMessageFromBytes(byte[] bytes);
        byte[] GetBytesFromMessage(Message message);
    }
}
