/*
 * Sends raw byte arrays, reports received bytes through DataReceived, and can be disposed.
 */
using System;

namespace Communication
{
    public interface IMessageTransport : IDisposable
    {
        void Send(byte[] bytes);
        event EventHandler<byte[]> DataReceived;
    }
}
