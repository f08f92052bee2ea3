/*
 * Holds a port name paired with a display description, both fixed at construction. Equality
 * compares both values, while the hash uses only the port, so equal results still hash alike.
 */
using System;

namespace SerialPortUtils
{
    public class DetectionResult
    {
        public string Port { get; }
        public string Description { get; }
        public DetectionResult(string port, string description)
        {
            Port = port;
            Description = description;
        }
        public override bool Equals(object obj)
        {
            return obj is DetectionResult dr &&
                   Port.Equals(dr.Port) &&
                   Description.Equals(dr.Description);
        }
        public override int GetHashCode()
        {
            return Port.GetHashCode();
        }
    }
}
