using System;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Security.Cryptography;
using Communication.Logging;
using System.Collections.Concurrent;

namespace Communication.Zensania
{
    /// <summary>
    /// Sends and receives raw bytes over a serial port; received chunks are raised through
    /// DataReceived as they arrive, with no framing.
    /// </summary>
    public class SerialPortTransport : IMessageTransport, IDisposable
    {
        private static readonly ILog Logger = LogProvider.For<SerialPortTransport>();

        SerialPort _port;
        readonly MessageBroadcaster messageBroadcaster;
        
        /// <summary>
        /// These are static, so the single-reader check applies across every instance and not per
        /// port.
        /// </summary>
        private static object receiveLock = new object();
        private static bool locked = false;

        public SerialPortTransport(MessageBroadcaster messageBroadcaster)
        {
            this.messageBroadcaster = messageBroadcaster;
        }

        CancellationTokenSource cancel;
        /// <summary>
        /// Does nothing while the port is open. Cancelling the token closes and disposes the port,
        /// which is how Dispose shuts the transport down.
        /// </summary>
        public void Init(string comPort, int baudRate)
        {
            if(_port?.IsOpen ?? false)
            {                
                return;
            }
            
            _port = new SerialPort(comPort);
            _port.BaudRate = baudRate;
            _port.PortName = comPort;
            // Open throws if the port is missing or in use; no token or receive loop is created
            // then.
            _port.Open();
            cancel = new CancellationTokenSource();
            cancel.Token.Register(()=>{
                _port.Close();                
                _port.Dispose();
                Logger.Debug("Port disposed");
            });
            // A receive loop that throws, such as a second one, is logged, reported as a lost
            // connection and closes the port, so the link is not shown as working.
            Task.Run(()=> Receiver(cancel.Token)).ContinueWith(t =>
            {
                Logger.Error(t.Exception, "Receive loop failed");
                messageBroadcaster.Publish(new ConnectionLostMessage());
                Dispose();
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public bool Connected => _port?.IsOpen ?? false;
        public event EventHandler<byte[]> DataReceived;


        /// <summary>
        /// Only one receive loop may run in the process; a second one throws before touching the
        /// port.
        /// </summary>
        async Task Receiver(CancellationToken token)
        {                        
            lock (receiveLock)
            {
                if(locked)
                {
                    Logger.Debug("Multiple threads accessing receive()");
                    throw new Exception("Multiple threads accessing receive()");
                }

                locked = true;
            }
            byte[] buffer = new byte[256];
            // A port disposed between two reads ends the loop too.
            while (!token.IsCancellationRequested)
            {
                if (_port != null && _port.IsOpen)
                {
                    int l=0;
                    byte[] data;
                    try
                    {
                        // Closing the port on cancellation makes this read fail, which ends the
                        // loop.
                        l = await _port.BaseStream.ReadAsync(buffer, 0, 256, token);
                        // Copies only the bytes read, so handlers never see stale data left in the
                        // reused 256-byte buffer.
                        data = buffer.SubArray(0, l);
                        // Bytes that come before a handler is attached are dropped; a handler that
                        // throws ends the link as a failed read does.
                        DataReceived?.Invoke(this, data);
                    }
                    catch(Exception e)
                    {
                        Logger.Debug("Error reading from port, reason: {message}, cancelation requested? {cancelled}", e.Message, token.IsCancellationRequested);
                        // A cancelled read is a deliberate shutdown, so ConnectionLostMessage is
                        // published only for unrequested failures.
                        if (!token.IsCancellationRequested)
                            messageBroadcaster.Publish(new ConnectionLostMessage());
                        // Closing the port makes Connected false, so a later Init opens it again.
                        Dispose();
                        break;
                    }
                }
                else
                {
                    await Task.Delay(1000);
                }
            }

            // Reached after a read fails or the port is disposed, which lets a later Init start a
            // new receive loop.
            locked = false;
        }

        /// <summary>
        /// Reads one chunk outside the receive loop. If that loop is running, both compete for the
        /// same stream.
        /// </summary>
        public async Task<byte[]> ReceiveRaw()
        {
            byte[] buffer = new byte[256];
            while (true)
            {
                if (_port != null && _port.IsOpen)
                {
                    var l = await _port.BaseStream.ReadAsync(buffer, 0, 256);
                    return buffer.SubArray(0, l);
                }
                else
                {
                    await Task.Delay(1000);
                }
            }
        }

        public void Send(byte[] data)
        {
            _port.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Cancelling runs the callback registered in Init, which closes and disposes the port.
        /// </summary>
        public void Dispose()
        {            
            cancel?.Cancel();
        }

    }
}
