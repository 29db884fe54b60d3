using System;
using System.IO;

namespace SafeQUIClient.NamedPipes
{
    /// <summary>
    /// Marks where a message ends on a byte stream: a 4-byte little-endian length, then the bytes.
    /// </summary>
    public static class MessageFrame
    {
        public static void Write(Stream stream, byte[] buffer, int offset, int count)
        {
            byte[] frame = new byte[count + 4];
            BitConverter.GetBytes(count).CopyTo(frame, 0);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(frame, 0, 4);
            Array.Copy(buffer, offset, frame, 4, count);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>
        /// The length of the next message, or 0 when the stream has ended.
        /// </summary>
        public static int ReadLength(Stream stream)
        {
            byte[] header = new byte[4];
            if (!ReadAll(stream, header))
                return 0;
            return header[0] | header[1] << 8 | header[2] << 16 | header[3] << 24;
        }

        /// <summary>
        /// The next whole message.
        /// </summary>
        public static byte[] Read(Stream stream)
        {
            byte[] message = new byte[ReadLength(stream)];
            if (!ReadAll(stream, message))
                throw new EndOfStreamException("The message ended early");
            return message;
        }

        private static bool ReadAll(Stream stream, byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int read = stream.Read(buffer, done, buffer.Length - done);
                if (read == 0)
                    return false;
                done += read;
            }
            return true;
        }
    }
}
