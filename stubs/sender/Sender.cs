// Stand-in for the print service that sends requests to the client:
//   sender MessageName key=value ...
// It sends one Request to the current user's pipe and prints the reply's type and each key=value.
// "\n" in a value becomes a newline.
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using SafeQUIClient.NamedPipes;
using SafeQUIClient.Parsers;

namespace Sender
{
    public static class Sender
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: sender MessageName key=value ...");
                return 2;
            }

            var contents = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i++)
            {
                int equals = args[i].IndexOf('=');
                if (equals < 0)
                    contents[args[i]] = "";
                else
                    contents[args[i].Substring(0, equals)] = args[i].Substring(equals + 1).Replace("\\n", "\n");
            }

            var parser = new SafeQUnicodeParser();
            byte[] request = parser.GetBytesFromMessage(new Message(args[0], MessageType.Request, contents));
            using (var pipe = new NamedPipeClientStream(".", "safeq_" + Environment.UserName, PipeDirection.InOut))
            {
                pipe.Connect(10000);
                MessageFrame.Write(pipe, request, 0, request.Length);
                Message reply = parser.GetMessageFromBytes(MessageFrame.Read(pipe));

                Console.WriteLine(reply.MessageType);
                foreach (var pair in reply.MessageContents)
                    Console.WriteLine(pair.Key + "=" + pair.Value);
            }
            return 0;
        }
    }
}
