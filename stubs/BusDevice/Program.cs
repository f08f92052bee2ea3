// Stand-in for the bus and its units (amplifiers, wall panels, the system controller): a plain
// console program, not the real device. It listens on 127.0.0.1:9876 or opens the serial port
// given as its argument, decodes what it receives with the project's MessageDecoder, prints each
// frame in and out, and answers as a unit would.
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

using Communication;
using Communication.Zensania;
using Communication.Zensania.Messages;

namespace BusDevice
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var unit = new Unit();
            if (args.Length > 0)
            {
                var port = new SerialPort(args[0], args.Length > 1 ? int.Parse(args[1]) : 115200);
                port.Open();
                Console.WriteLine($"Bus device on {args[0]}");
                await Serve(port.BaseStream, unit);
                return;
            }

            var listener = new TcpListener(IPAddress.Loopback, 9876);
            listener.Start();
            Console.WriteLine("Bus device listening on 127.0.0.1:9876");
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client.GetStream(), unit));
            }
        }

        private static async Task Serve(Stream stream, Unit unit)
        {
            var decoder = new MessageDecoder();
            var buffer = new byte[256];
            int read;
            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                decoder.Decode(buffer.SubArray(0, read));
                while (decoder.HasMessage)
                {
                    var message = decoder.Dequeue();
                    Print("in ", message);
                    foreach (var reply in unit.Answer(message))
                    {
                        // A request that came wrapped for a zone is answered wrapped the same way,
                        // from the system controller.
                        var frame = reply.Destination.Port == OutputZone.None ? reply
                            : new EmbeddedMessage(new Destination(OutputZone.None, UnitType.Syscon, new UnitAddress(1)), reply);
                        var bytes = frame.Encode();
                        Print("out", reply, bytes);
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                    }
                }
            }
            stream.Dispose();
            Console.WriteLine("Connection closed");
        }

        private static void Print(string direction, ZensaniaMessage message, byte[] bytes = null)
        {
            if (message is InvalidResponse invalid)
            {
                var raw = invalid.Raw.Select(b => (byte)b).ToArray();
                Console.WriteLine(invalid.Reason == "Missing start byte"
                    ? $"{direction} text {raw.ToAscii().TrimEnd()}"
                    : $"{direction} {invalid.Reason}: {BitConverter.ToString(raw)}");
                return;
            }
            Console.WriteLine($"{direction} {message.Type} {message.Destination.Port} {BitConverter.ToString(bytes ?? message.Encode())}");
        }
    }
}
