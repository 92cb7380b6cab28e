using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CRUISE.Net;
using CRUISE.Net.TCP;
using CRUISE.Net.UDP;
using Xunit;

namespace CRUISE.Tests
{
    public class NetTests
    {
        /// <summary>
        /// A registered payload carrying one string.
        /// </summary>
        public class TextPayload : Payload
        {
            public string Text;

            public TextPayload() { }

            public TextPayload(string text)
            {
                Text = text;
            }

            /// <summary>
            /// Names this type on the wire; it must differ from every other registered payload's
            /// ID.
            /// </summary>
            public override ushort PayloadTypeID
            {
                get { return 0x7E57; }
            }

            protected override void _Serialize(BinaryWriter output)
            {
                output.Write(Text);
            }

            protected override void _Deserialize(BinaryReader input)
            {
                Text = input.ReadString();
            }
        }

        /// <summary>
        /// A payload type that is never registered.
        /// </summary>
        public class UnregisteredPayload : TextPayload
        {
            public override ushort PayloadTypeID
            {
                get { return 0x7E58; }
            }
        }

        /// <summary>
        /// Handler 5: answers each TextPayload with "re:" + its text.
        /// </summary>
        public class ReplyHandler : MessageHandler
        {
            public override ulong HandlerID
            {
                // Ask addresses its requests to this ID.
                get { return 5; }
            }

            public override void HandlePacket(IClient client, Message packet)
            {
                // The response is addressed to the sender's response handler, which runs the
                // callback passed to Send.
                Message reply = packet.GenerateResponse();
                reply.Data = new TextPayload("re:" + ((TextPayload)packet.Data).Text);
                client.Send(reply);
            }
        }

        static NetTests()
        {
            // Registered once, before any test here reads a TextPayload.
            Payload.AddPayloadType(typeof(TextPayload));
        }

        /// <summary>
        /// Sends a request to handler 5 and waits a few seconds at most for the reply's text.
        /// </summary>
        private static string Ask(IClient client, string text)
        {
            string answer = null;
            using (ManualResetEvent replied = new ManualResetEvent(false))
            {
                // The callback may run on another thread. answer is set before Set, so it is
                // readable once WaitOne returns.
                client.Send(new Message(new TextPayload(text), 5), data =>
                {
                    answer = ((TextPayload)data).Text;
                    replied.Set();
                });
                Assert.True(replied.WaitOne(5000), "no reply to a request of " + text.Length + " chars");
            }
            return answer;
        }

        private static bool IsClosed(Socket socket)
        {
            try
            {
                // Available throws once the socket is disposed. It is never below zero, so an open
                // socket gives false.
                return socket.Available < 0;
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        [Fact]
        public void UdpRequestGetsItsReplyThroughTheCallback()
        {
            // Port 0 lets the OS pick a free port; the real endpoints are read back from the
            // sockets.
            UDPConnectionManager server = new UDPConnectionManager(new IPEndPoint(IPAddress.Loopback, 0), 4096);
            UDPConnectionManager client = new UDPConnectionManager(new IPEndPoint(IPAddress.Loopback, 0), 4096);
            Socket serverSocket = GameFixture.Field<Socket>(server, "_Incoming");
            Socket clientSocket = GameFixture.Field<Socket>(client, "_Incoming");
            try
            {
                List<string> connected = new List<string>();
                server.ClientConnected += (sender, e) =>
                {
                    connected.Add(e.Client.ToString());
                    // Each connecting client gets its own dispatcher, so the handler is added per
                    // connection.
                    e.Client.MessageDispatcher.AddHandler(new ReplyHandler());
                };

                IClient link = client.Connect((IPEndPoint)serverSocket.LocalEndPoint);
                Assert.Equal("re:hello", Ask(link, "hello"));
                // The server names the client by the client socket's local endpoint.
                Assert.Equal(new[] { clientSocket.LocalEndPoint.ToString() }, connected);
            }
            finally
            {
                // The managers' sockets are closed here so the ports are freed even when an
                // assertion fails.
                serverSocket.Close();
                clientSocket.Close();
            }
        }

        [Fact]
        public void TcpRequestsAndALargePayloadArriveIntactAndACloseEndsTheOtherSide()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket accepted = null;
            Socket own = null;
            try
            {
                IClient client = new TCPConnectionManager().Connect((IPEndPoint)listener.LocalEndpoint);
                own = GameFixture.Field<Socket>(client, "_Socket");
                // Connect has already completed through the listener's backlog, so this returns at
                // once.
                accepted = listener.AcceptSocket();
                TCPClient server = new TCPClient(accepted);
                server.MessageDispatcher.AddHandler(new ReplyHandler());

                // The 50000-char text checks that a large message still arrives whole.
                foreach (string text in new[] { "one", "two", "three", new string('x', 50000) })
                    Assert.Equal("re:" + text, Ask(client, text));

                // The server side closes: the client reads 0 bytes and closes its own socket.
                accepted.Close();
                Assert.True(SpinWait.SpinUntil(() => IsClosed(own), 5000));
            }
            finally
            {
                if (accepted != null)
                    accepted.Close();
                if (own != null)
                    own.Close();
                listener.Stop();
            }
        }

        [Fact]
        public void DispatcherDropsUnknownIdsAndQuickCallbacksAnswerOnce()
        {
            // The endpoint is never sent to; messages go straight in through ReceiveMessage.
            UDPClient client = new UDPClient(new IPEndPoint(IPAddress.Loopback, 1), null);
            MessageDispatcher dispatcher = client.MessageDispatcher;
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                client.ReceiveMessage(new Message(new TextPayload("lost"), 99));
                // An unknown handler ID is logged, not thrown.
                Assert.Contains("Handler 99 not found", output.ToString());

                List<string> replies = new List<string>();
                Message request = new Message(new TextPayload("q"), 5);
                // Registers under the request's ResponseHandlerID and removes itself after the
                // first reply.
                dispatcher.AddHandler(new QuickCallbackHandler(request, dispatcher, data => replies.Add(((TextPayload)data).Text)));
                ulong id = request.ResponseHandlerID;
                Assert.True(dispatcher.IsHandler(id));

                Message reply = request.GenerateResponse();
                reply.Data = new TextPayload("a");
                client.ReceiveMessage(reply);
                client.ReceiveMessage(reply);
                Assert.Equal(new[] { "a" }, replies);
                Assert.False(dispatcher.IsHandler(id));
                // The second copy of the reply finds no handler and is only logged.
                Assert.Contains("Handler " + id + " not found", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // 7 is the handler ID and 9 the response handler ID.
            new Message(new TextPayload("round"), 7, 9).Serialize(writer);
            new Message(new UnregisteredPayload { Text = "u" }, 8).Serialize(writer);
            new Message(new TextPayload("after"), 6).Serialize(writer);
            writer.Flush();
            BinaryReader reader = new BinaryReader(new MemoryStream(stream.ToArray()));
            Message first = Message.Read(reader);
            Assert.Equal(7UL, first.HandlerID);
            Assert.Equal(9UL, first.ResponseHandlerID);
            Assert.Equal("round", ((TextPayload)first.Data).Text);
            Message second = Message.Read(reader);
            Assert.Equal(8UL, second.HandlerID);
            // An unregistered payload type reads as null data.
            Assert.Null(second.Data);
            // The unknown payload's fields are skipped, so the next message reads whole.
            Message third = Message.Read(reader);
            Assert.Equal(6UL, third.HandlerID);
            Assert.Equal("after", ((TextPayload)third.Data).Text);
        }
    }
}
