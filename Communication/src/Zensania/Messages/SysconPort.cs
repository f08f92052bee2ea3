/*
 * A port number checked at construction to lie in 0 to 16 inclusive, otherwise ArgumentException
 * is thrown.
 */
using System;

namespace Communication.Zensania.Messages
{
  public class SysconPort
  {
    public SysconPort(int port)
    {
      if (port < 0 || port > 16)
        throw new ArgumentException(nameof (port));
      this.Port = port;
    }

    public int Port { get; }
  }
}
