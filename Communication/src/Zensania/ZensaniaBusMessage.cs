using System;

namespace Communication.Zensania
{
    public struct ZensaniaBusMessage : IMessage
    {
        private readonly ZensaniaMessage msg;

        public ZensaniaBusMessage(ZensaniaMessage msg)
        {
            this.msg = msg;
        }

        /// <summary>
        /// SubscribeToZensania matches this literal before casting, so both must stay equal.
        /// </summary>
        public string Type => "zensania";

        public ZensaniaMessage Payload => msg;
    }
}
