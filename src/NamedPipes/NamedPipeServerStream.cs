using System;
using System.IO.Pipes;

namespace SafeQUIClient.NamedPipes.Server
{
    public enum PipeDirection
    {
        Duplex = System.IO.Pipes.PipeDirection.InOut
    }

    [Flags]
    public enum PipeMode
    {
        MessageType = 1,
        MessageRead = 2
    }

    /// <summary>
    /// One instance of a server pipe named "\\.\pipe\NAME". Each Write sends one message, and Read
    /// returns the bytes of the current message until IsMessageComplete; the messages are framed by
    /// MessageFrame, so they keep their bounds on every platform.
    /// </summary>
    public class NamedPipeServerStream
    {
        private const string pipePrefix = @"\\.\pipe\";
        private readonly System.IO.Pipes.NamedPipeServerStream stream;
        private IAsyncResult pendingConnection;
        private int messageLeft;

        public NamedPipeServerStream(string name, PipeDirection direction, PipeMode mode, int bufferSize, PipeSecurity security)
        {
            if (name.StartsWith(pipePrefix))
                name = name.Substring(pipePrefix.Length);
            stream = new System.IO.Pipes.NamedPipeServerStream(name, (System.IO.Pipes.PipeDirection)direction,
                System.IO.Pipes.NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous, bufferSize, bufferSize, security);
        }

        public bool IsMessageComplete
        {
            get { return messageLeft == 0; }
        }

        public IAsyncResult BeginWaitForConnection()
        {
            pendingConnection = stream.BeginWaitForConnection(null, null);
            return pendingConnection;
        }

        public void EndWaitForConnection(IAsyncResult result)
        {
            if (pendingConnection == null)
                return;
            pendingConnection = null;
            stream.EndWaitForConnection(result);
        }

        public void CancelWaitForConnection(IAsyncResult result)
        {
            pendingConnection = null;
            stream.Dispose();
        }

        public void Close()
        {
            stream.Dispose();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            // A connected client may be read before its wait is ended.
            EndWaitForConnection(pendingConnection);
            if (messageLeft == 0)
                messageLeft = MessageFrame.ReadLength(stream);
            int read = stream.Read(buffer, offset, Math.Min(count, messageLeft));
            messageLeft = read == 0 ? 0 : messageLeft - read;
            return read;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            MessageFrame.Write(stream, buffer, offset, count);
        }
    }
}
