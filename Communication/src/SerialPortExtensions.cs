/*
 * Adds line-based async reads and writes to a SerialPort through its BaseStream, using the port's
 * Encoding and NewLine, plus a helper that writes one command line and awaits one reply line.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;

namespace Communication
{
    public static class SerialPortExtensions
    {
        public static async Task<string> ReadLineAsync(this SerialPort serialPort)
        {
            var buffer = new byte[1];
            string ret = string.Empty;

            do
            {
                // Reads and decodes one byte at a time until the text ends with the whole NewLine
                // sequence, which is then cut off.
                await serialPort.BaseStream.ReadAsync(buffer, 0, 1);
                ret += serialPort.Encoding.GetString(buffer);
            } while (!ret.EndsWith(serialPort.NewLine));

            return ret.Substring(0, ret.Length - serialPort.NewLine.Length);
        }

        public static async Task WriteLineAsync(this SerialPort serialPort, string str)
        {
            var b = serialPort.Encoding.GetBytes(str + serialPort.NewLine);

            await serialPort.BaseStream.WriteAsync(b, 0, b.Length);
            await serialPort.BaseStream.FlushAsync();
        }

        public static async Task<string> SendCommandAsync(this SerialPort serialPort, string command)
        {
            // The reply belongs to this command only if nothing else reads the port meanwhile.
            await serialPort.WriteLineAsync(command);
            return await serialPort.ReadLineAsync();
        }
    }
}
