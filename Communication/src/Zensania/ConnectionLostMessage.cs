/*
 * Defines a payload-free message whose Type is the literal "connectionlost".
 */
using System;

namespace Communication.Zensania
{
    public struct ConnectionLostMessage : IMessage
    {
        public string Type => "connectionlost";
    }
}
