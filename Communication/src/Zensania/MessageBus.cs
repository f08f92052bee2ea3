using Communication.Logging;
using System;
using System.Linq;
using System.Net;

namespace Communication.Zensania
{
    public class MessageBus
    {
        private IMessageTransport bus;
        private readonly MessageBroadcaster broadcaster;
        private readonly MessageDecoder decoder;

        public MessageBus(MessageBroadcaster broadcaster)
        {
            this.broadcaster = broadcaster;
            decoder = new MessageDecoder();
        }

        public void Disconnect()
        {
            if (bus != null)
            {
                bus.DataReceived -= Bus_DataReceived;
                bus.Dispose();
                bus = null;
            }
        }

        public void InitSerialPortConnection(string comPort, int baudRate)
        {
            if (bus != null)
            {
                // A serial port that is still connected is kept.
                if (bus is SerialPortTransport serial && serial.Connected)
                {
                    return;
                }
                else
                {
                    // A dropped port or another transport is released and unhooked before a new one
                    // is created.
                    Disconnect();
                }
            }

            var transport = new SerialPortTransport(broadcaster);
            // Hooked before Init, so bytes the unit sends as soon as the port opens are decoded.
            transport.DataReceived += Bus_DataReceived;
            transport.Init(comPort, baudRate);

            bus = transport;
        }

        public void InitIpConnection(IPAddress address, int port)
        {
            // Returns early only while an existing IP link reports Connected.
            if (bus is IpTransport ip && ip.Connected)
            {
                return;
            }
            // A dropped link or another transport is released and unhooked first.
            Disconnect();

            var transport = new IpTransport(broadcaster);
            transport.DataReceived += Bus_DataReceived;
            transport.Init(address, port);

            bus = transport;
        }

        private static readonly ILog Logger = LogProvider.For<MessageBus>();

        private void Bus_DataReceived(object sender, byte[] e)
        {
            try
            {
                // One decoder is reused for every chunk. A chunk can yield zero, one or several
                // complete messages.
                decoder.Decode(e);

                while (decoder.HasMessage)
                {
                    var message = decoder.Dequeue();

                    Logger.Debug("Message decoded: {type}", message.Type);

                    broadcaster.Publish(new ZensaniaBusMessage(message));
                }
            }
            catch (Exception err)
            {
                // Errors from decoding or from subscribers are logged here and not rethrown to the
                // transport.
                Logger.Error("Error in event handler", new object[] { err });
            }
        }

        public void InitCustomTransport(IMessageTransport customBus)
        {
            Disconnect();
            bus = customBus;
            bus.DataReceived += Bus_DataReceived;
        }

        public void Send(ZensaniaMessage msg)
        {
            // Messages for any zone other than None go out wrapped in an EmbeddedMessage addressed
            // to the Syscon unit 0x01.
            if(msg.Destination.Port != OutputZone.None) {
                msg = new Messages.EmbeddedMessage(new Destination(OutputZone.None, UnitType.Syscon, new UnitAddress(0x01), ControlChannel.All), msg);
            }
            var bytes = msg.Encode();
            msg.SentByZensaniaAdmin = true;

            // Subscribers get a local echo of each sent message, flagged by SentByZensaniaAdmin, before
            // the bytes reach the transport.
            broadcaster.Publish(new ZensaniaBusMessage(msg));

            // Needs a transport set by one of the Init methods first.
            bus.Send(bytes);
        }

        public void SendRaw(byte[] msg)
        {
            bus.Send(msg);
        }
    }
}
