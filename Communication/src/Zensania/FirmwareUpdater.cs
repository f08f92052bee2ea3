/*
 * Sends a firmware image to one unit in blocks of up to 16 bytes over the message bus. Start
 * subscribes to broadcasts and then asks the unit to start its boot loader. The boot loader's ack
 * triggers block 0, and each code block ack names the byte offset of the next block. After the
 * last block is sent, Finish drops the subscription and publishes FirmwareUpdateFinished.
 */
using Communication.Zensania.Messages;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Communication.Zensania
{
    public class FirmwareUpdater
    {
        private readonly MessageBus bus;
        private readonly MessageBroadcaster broadcaster;
        private Action unsubscribe;

        public FirmwareUpdater(MessageBus bus, MessageBroadcaster broadcaster)
        {
            this.bus = bus;
            this.broadcaster = broadcaster;
        }

        public void Start(byte[] bytes, Destination dest)
        {
            unsubscribe = broadcaster.Subscribe(b =>
            {
                var eb = (ZensaniaBusMessage)b;
                var msg = eb.Payload;
                if (msg is BootLoaderAck)
                {
                    var block = bytes.SubArray(0, 16).ToArray();
                    bus.Send(new CodeBlock(dest, 0, 0, block));
                }
                if (msg is CodeBlockAck)
                {
                    var ack = msg as CodeBlockAck;
                    // << binds tighter than |, so high 1 and low 0x20 give offset 288. An offset
                    // past the image's end is ignored.
                    var nextno = ack.Nexthigh << 8 | ack.Nextlow;
                    if (nextno < 0 || nextno > bytes.Length)
                    {
                        return;
                    }
                    var length = bytes.Length - nextno;
                    var blocklength = Math.Min(16, length);
                    var block = bytes.SubArray(nextno, blocklength).ToArray();
                    bus.Send(new CodeBlock(dest, ack.Nextlow, ack.Nexthigh, block));
                    // Finish runs as soon as the last block is sent, without waiting for its ack.
                    // With a 40-byte image and offset 32, eight bytes go out and the update ends.
                    if (length <= 16)
                    {
                        Finish();
                    }
                }
            });
            bus.Send(new StartBootLoader(dest));
        }

        public void Finish()
        {
            unsubscribe();
            broadcaster.Publish(new FirmwareUpdateFinished());
        }
    }

    public class FirmwareUpdateFinished : IMessage
    {
        public string Type => "FirmwareUpdateFinished";
    }
}
