using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Threading;
using System.Diagnostics;
using Communication.Logging;

namespace Communication.Zensania
{
    /// <summary>
    /// Sends and receives raw bytes over one TCP connection; received chunks are raised through
    /// DataReceived as they arrive, with no framing.
    /// </summary>
    public class IpTransport : IMessageTransport, IDisposable
    {
        private static readonly ILog Logger = LogProvider.For<IpTransport>();
        public event EventHandler<byte[]> DataReceived;
        public bool Connected => conn?.Connected ?? false;

        TcpClient conn;
        readonly MessageBroadcaster messageBroadcaster;

        public IpTransport(MessageBroadcaster messageBroadcaster)
        {
            this.messageBroadcaster = messageBroadcaster;
        }


        private CancellationTokenSource cancel;
        
        /// <summary>
        /// Does nothing while a connection is live; a closed client is closed and replaced by a new
        /// one, and a new receive loop is started for it.
        /// </summary>
        public void Init(IPAddress address, int port)
        {
            if(conn != null)
            {
                if (conn.Connected)
                    return;
                else
                    conn.Close();
            }
            conn = new TcpClient();
            // Connect blocks the caller and throws if the endpoint cannot be reached, in which
            // case no receive loop is started.
            conn.Connect(new IPEndPoint(address, port));
            cancel = new CancellationTokenSource();
            Task.Run(()=> Receiver(cancel.Token));
            
        }
        

        /// <summary>
        /// Runs until a read fails or the token is cancelled; while disconnected it polls once a
        /// second instead of exiting.
        /// </summary>
        async Task Receiver(CancellationToken token)
        {
            byte[] buffer = new byte[256];
            while (true)
            {
                if (conn != null && conn.Connected)
                {
                    int l=0;
                    byte[] data;
                    try
                    {
                        l = await conn.GetStream().ReadAsync(buffer, 0, 256, token);
                        // A zero count means the peer closed the stream, which ends the loop as a
                        // failed read does.
                        if (l == 0)
                            throw new EndOfStreamException("The peer closed the connection");
                        // Copies only the bytes read, so handlers never see stale data left in the
                        // reused 256-byte buffer.
                        data = buffer.SubArray(0, l);
                        // Bytes that come before a handler is attached are dropped; a handler that
                        // throws ends the link as a failed read does.
                        DataReceived?.Invoke(this, data);
                    }
                    catch (Exception e)
                    {
                        Logger.Debug("Error reading from port, reason: {message}, cancelation requested? {cancelled}", e.Message, token.IsCancellationRequested);
                        // A cancelled read is a deliberate shutdown, so ConnectionLostMessage is
                        // published only for unrequested failures.
                        if (!token.IsCancellationRequested)
                            messageBroadcaster.Publish(new ConnectionLostMessage());
                        // Closing the client makes Connected false, so a later Init connects again.
                        Dispose();
                        break;
                    }
                }
                else
                {
                    await Task.Delay(1000);
                }
            }
        }

        public void Send(byte[] v)
        {
            conn.GetStream().Write(v, 0, v.Length);
        }

        public void SendRaw(byte[] bytes)
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// Cancelling first marks the shutdown as deliberate; closing the client then makes a pending
        /// read fail, which ends the receive loop.
        /// </summary>
        public void Dispose()
        {
            cancel?.Cancel();
            if(conn != null)
                conn.Close();
        }


    }
}
