/*
 * A named-pipe server that reads one full message per connection, dispatches it by name to a
 * command handler and writes back a response or error message. Start keeps one connection wait
 * pending: when a client connects, the next pipe instance is opened before the current client is
 * served. The loop ends when a global manual-reset event is signalled. The pipe name includes the
 * current user's name.
 */
using System;
using System.IO;
using System.Threading;
using System.Security.AccessControl;
using SafeQUIClient.CommandHandlers;
using SafeQUIClient.NamedPipes.Server;
using SafeQUIClient.Parsers;
using System.Security.Principal;

namespace SafeQUIClient
{
    partial class MainForm
    {
        internal class PipeServer
        {
            /// <summary>
            /// One handler is shared by all connections, so its command table is built only once.
            /// </summary>
            private readonly MessageHandler handler = new MessageHandler();
            private readonly System.Threading.EventWaitHandle handleStopEvent;
            private const int bufferLength = 4096; // A read will be completed only when the pipe is closed by the client or when the buffer is full. Make sure that the buffer is large enough.
            /// <summary>
            /// Failed attempts sleep 500 ms each, so 20 attempts give up after about ten seconds of
            /// waiting.
            /// </summary>
            private const int maxEventCreationAttempts = 20; //Amount of time for creating the global event for termination,.

            private IAsyncResult OpenPipeStream(ref NamedPipeServerStream stream)
            {
                string pipeName = GetPipeName();
                try
                {
                    // Message mode keeps message boundaries, which ReceiveAndReply relies on
                    // through IsMessageComplete.
                    stream = new NamedPipeServerStream(pipeName, PipeDirection.Duplex, PipeMode.MessageType | PipeMode.MessageRead, 0, null);
                }
                catch (ApplicationException ex)
                {
                    Console.WriteLine(ex.ToString());
                    throw;
                }
                return stream.BeginWaitForConnection();
            }

            public PipeServer()
            {
                handleStopEvent = CreateGlobalEvent("safeQClientWindowsStopEvent");
            }

            private EventWaitHandle CreateGlobalEvent(string eventName)
            {
                EventWaitHandle returnedHandle = null;
                // Everyone gets only Synchronize, enough to wait on the event, while
                // administrators get full control.
                EventWaitHandleAccessRule rule_allowEveryone = new EventWaitHandleAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    EventWaitHandleRights.Synchronize,
                    AccessControlType.Allow);

                EventWaitHandleAccessRule rule_allowAdministrators = new EventWaitHandleAccessRule(
                    new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                    EventWaitHandleRights.FullControl,
                    AccessControlType.Allow);
				
                EventWaitHandleSecurity eventHandleSecurity = new EventWaitHandleSecurity();
				
                // Each rule has its own try, so a failure on one is logged and the other is still
                // applied.
                try
                {
                	eventHandleSecurity.SetAccessRule(rule_allowEveryone);
                }
                catch(Exception ex)
                {
                	Console.WriteLine("SetAccessRule 1 failed");
	                Console.WriteLine("Exception: " + ex);
                }
                try
                {
                	eventHandleSecurity.SetAccessRule(rule_allowAdministrators);
                }
                catch(Exception ex)
                {
                	Console.WriteLine("SetAccessRule 2 failed");
	                Console.WriteLine("Exception: " + ex);
                }
                bool success = false;
                
                for (int i = 0; i < maxEventCreationAttempts; i++)
                {
	                // The Global\ prefix puts the event in the namespace shared by all sessions,
	                // so processes in different logon sessions see the same event.
	                string globalPrefix = @"Global\";
	                string fullEventName = globalPrefix + eventName;
                    bool createdNew = false;
                    bool accessProblem = false;
                    try
                    {
                        // Manual reset keeps the event signalled once set, so every waiter sees
                        // the stop request until it is reset.
                        returnedHandle = new EventWaitHandle(false, EventResetMode.ManualReset, fullEventName, out createdNew, eventHandleSecurity);
                        success = true;
                    }
	                catch (UnauthorizedAccessException) 
	                {
	                    accessProblem = true;
	                }
	                catch (WaitHandleCannotBeOpenedException) 
	                {
	                    accessProblem = true;
	                }

	                // If the event exists but cannot be opened with the requested access, it is
	                // opened with Synchronize only, which is all WaitAny needs; if it does not
	                // exist yet, the loop sleeps and retries.
	                if (accessProblem)
                    {
	                    Console.WriteLine("Unable to open event with full access, trying to open event for synchronization only");
                        try
                        {
							returnedHandle = EventWaitHandle.OpenExisting(fullEventName, EventWaitHandleRights.Synchronize);
	                        success = true;
                        }
                        catch (WaitHandleCannotBeOpenedException)
                        {
                            Console.WriteLine("The event cannot be opened for synchronization because does not exist, trying again...");
                        }
                    }
                    if (!success)
                        Thread.Sleep(TimeSpan.FromMilliseconds(500));
                    else
                    {
                        break;
                    }
                }
                // When all attempts fail, the message loop is asked to exit.
                if (!success)
                {
                	Console.WriteLine("Giving up, the event cannot be opened or created");
                    System.Windows.Forms.Application.Exit();                    
                }
                return returnedHandle;
            }

            public void Start()
            {
                NamedPipeServerStream pipeStream = null;
                IAsyncResult result = OpenPipeStream(ref pipeStream);
                while (true)
                {
                    // WaitAny reports the lowest signalled index, so a pending connection at index
                    // 0 is served before a stop signal arriving at the same moment.
                    int completedTask = WaitHandle.WaitAny(new WaitHandle[] {result.AsyncWaitHandle, handleStopEvent});
                    if (completedTask == 0)
                    {
                        Console.WriteLine("Incoming connection request");
                        NamedPipeServerStream newStream = null;
                        // The next instance is already waiting before the current client is
                        // served, so a second client can connect meanwhile.
                        IAsyncResult newResult = OpenPipeStream(ref newStream);
                        ReceiveAndReply(pipeStream);
                        // After the reply, the finished wait is ended and this instance closed;
                        // the pre-opened instance and its wait then become current.
                        pipeStream.EndWaitForConnection(result);
                        pipeStream.Close();
                        pipeStream = newStream;
                        result = newResult;
                    }
                    else
                    {
                    	Console.WriteLine("Termination request");
                        // Only the pending wait on the current instance is cancelled; Start then
                        // returns to ServerThread.
                        pipeStream.CancelWaitForConnection(result);
                        break;
                    }
                }
            }
            
            private string GetPipeName()
            {
	            var security = new NTAccount(WindowsIdentity.GetCurrent().Name);
	            Console.WriteLine("Account: " + security);
	            string user = security.Value.Remove(0, security.Value.IndexOf('\\') + 1);
	            Console.WriteLine("User Name: " + user);
	            string pipeName = string.Format(@"\\.\pipe\safeq_{0}", user);            
	            Console.WriteLine("Pipe Name: " + pipeName);
            	return pipeName;
            }
            public void ReceiveAndReply(NamedPipeServerStream pipeStream)
            {
                byte[] buffer = new byte[bufferLength];

                MemoryStream ms = new MemoryStream();
                try
                {
                    // Chunks are appended until the pipe reports the message complete, so messages
                    // longer than one 4096-byte buffer are reassembled in order.
                    do
                    {
                        int bytesRead = pipeStream.Read(buffer, 0, bufferLength);
                        ms.Write(buffer, 0, bytesRead);
                    } while (!pipeStream.IsMessageComplete);

                    // The handler's bytes, a response or an error message, are written back on the
                    // same pipe instance.
                    byte[] returnedMessage = handler.Handle(ms.ToArray());

                    pipeStream.Write(returnedMessage, 0, returnedMessage.Length);
                }
                catch (Exception ex)
                {
                	Console.WriteLine(ex.ToString());
                }
                Program.ReduceMemoryConsumption();
            }
        }

        internal class MessageHandler
        {
            private readonly IParser parser = new SafeQUnicodeParser();
            private readonly System.Collections.Generic.Dictionary<string,CommandHandler> handlers = new System.Collections.Generic.Dictionary<string,CommandHandler>();
           
            public MessageHandler()
            {
                // Keys must match incoming message names exactly; a duplicate key here would throw
                // when the handler is constructed.
                handlers.Add("AuthUserPass", new AuthenticateUsernamePassword());
                handlers.Add("Message", new ShowMessage());
                handlers.Add("ResourceMessage", new ShowResourceMessage());
                handlers.Add("AuthCardKbd", new AuthenticateCard());
                handlers.Add("AuthPass", new AuthenticateUsername());
                handlers.Add("SSLAuthenticationProjects", new SelectProject());
                handlers.Add("PriceEstimation", new ShowPriceEstimation());
                handlers.Add("DisplayGenericDialog", new ShowGenericDialog());
                handlers.Add("OpenURL", new OpenWeb());
                handlers.Add("SaveProperty", new SaveProperty());
                handlers.Add("ReadProperty", new GetProperty());
            }

            public byte[] Handle(byte[] byteMessage)
            {
                var message = parser.GetMessageFromBytes(byteMessage);

                try
                {
                    // An unknown message name throws from the dictionary indexer, and the catch
                    // turns it into an error reply for that name.
                    var commandHandler = handlers[message.Name];
                    var command = commandHandler.Create(message.MessageContents);

                    command.Execute();

                    var parameters = commandHandler.GetResultParameters(command);
                    // The command's Result is sent as "result" alongside the handler's own
                    // parameters.
                    parameters.Add("result",command.Result.ToString());
                    var responseMessage = new Message(message.Name, MessageType.Response, parameters);
                    return parser.GetBytesFromMessage(responseMessage);
                }
                catch (Exception ex)
                {
                    // Failures become a message with the same name, marked Error, carrying the
                    // exception's type name and message.
                    var errorMessage = new Message(message.Name, MessageType.Error, new System.Collections.Generic.Dictionary<string,string>()
                                                                                                                          {
                                                                                                                               {"errorType", ex.GetType().ToString()},
                                                                                                                               {"errorMessage", ex.Message}
                                                                                                                          });
                    return parser.GetBytesFromMessage(errorMessage);
                }
            }
        }
    }
};
