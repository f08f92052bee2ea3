/*
 * Decodes and builds the hardware-status reply. The reply carries ten one-byte counts (inputs,
 * outputs, ports, GPI/GPO, presets, states, custom messages and extra trigger ports), followed by
 * one 17-byte entry for each extra trigger port. Parsed values go into a HardwareStatus object
 * exposed as Status. A second constructor fills the same object from plain integers for outgoing
 * use, and GetPayload writes only the counts back.
 */
using System.Collections.Generic;
using System.Linq;

namespace Communication.Zensania.Messages
{
    public class GetHardwareStatusResponse : SysconMessage
    {
        /// <summary>
        /// Created here so that both constructors can assign its properties directly without
        /// allocating it first.
        /// </summary>
        private HardwareStatus status = new HardwareStatus();

        /// <summary>
        /// Byte order is fixed: indices 0 to 9 map to the counts in the order assigned below, and
        /// trigger port entries begin at index 10.
        /// </summary>
        public GetHardwareStatusResponse(Destination d, byte[] config) : base(d)
        {
            status.NumPhysicalInputs = config[0];
            status.NumLogicalInputs = config[1];
            status.NumOutputs = config[2];
            status.NumZensaniaPorts = config[3];
            status.NumGPI = config[4];
            status.NumGPO = config[5];
            status.NumPresets = config[6];
            status.NumStates = config[7];
            status.NumCustomMessages = config[8];
            status.NumExtraTriggerPorts = config[9];

            var portBytes = config.SubArray(10);
            var ports = new List<TriggerPort>();
            for (int i = 0; i < status.NumExtraTriggerPorts; i++)
            {
                // Each entry is one id byte followed by a 16-byte name field, so entry 0 starts at
                // 0, entry 1 at 17 and entry 2 at 34, relative to byte 10 of the reply.
                var start = i * 17;
                var port = new TriggerPort();
                port.Id = portBytes[start];
                // Reads the 16-byte name field starting after the id byte.
                port.Name = portBytes.SubArray(start + 1, 16).ToAsciiNullTerminated();
                ports.Add(port);
            }

            status.ExtraTriggerPorts = ports.ToArray();

        }

        /// <summary>
        /// Builds a status from caller-supplied counts. The trigger port list is set to empty
        /// whatever the count says, because no entries are supplied.
        /// </summary>
        public GetHardwareStatusResponse(Destination d, int numPhysicalInputs, int numLogicalInputs,int numOutputs,int numZensaniaPorts,int numGpi,int numGpo,int numPresets,int numStates,int numCustomMessages,int numExtractTriggerPorts) : base(d)
        {
            status.NumPhysicalInputs = numPhysicalInputs;
            status.NumLogicalInputs = numLogicalInputs;
            status.NumOutputs = numOutputs;
            status.NumZensaniaPorts = numZensaniaPorts;
            status.NumGPI = numGpi;
            status.NumGPO = numGpo;
            status.NumPresets = numPresets;
            status.NumStates = numStates;
            status.NumCustomMessages = numCustomMessages;
            status.NumExtraTriggerPorts = numExtractTriggerPorts;
            status.ExtraTriggerPorts = new TriggerPort[]{};

        }

        public HardwareStatus Status => status;

        protected override SysconMessageType SubType => SysconMessageType.GetHardwareStatusResponse;

        /// <summary>
        /// Serialises only the ten counts in the same order the byte constructor reads them. Each
        /// value is truncated to a byte, and the trigger port entries are not written.
        /// </summary>
        protected override byte[] GetPayload()
        {
            return new[]
                {
                        status.NumPhysicalInputs,
                        status.NumLogicalInputs,
                        status.NumOutputs,
                        status.NumZensaniaPorts,
                        status.NumGPI,
                        status.NumGPO,
                        status.NumPresets,
                        status.NumStates,
                        status.NumCustomMessages,
                        status.NumExtraTriggerPorts,
                }
                .Select(i => (byte) i)
                .ToArray();
        }

        /// <summary>
        /// One extra trigger port as decoded from the reply: its id byte and its name.
        /// </summary>
        public class TriggerPort
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Mutable holder for the decoded counts and the trigger port array.
        /// </summary>
        public class HardwareStatus
        {
            public int NumPhysicalInputs { get; set; }
            public int NumLogicalInputs { get; set; }
            public int NumOutputs { get; set; }
            public int NumZensaniaPorts { get; set; }
            public int NumGPI { get; set; }
            public int NumGPO { get; set; }
            public int NumPresets { get; set; }
            public int NumStates { get; set; }
            public int NumCustomMessages { get; set; }
            public int NumExtraTriggerPorts { get; set; }
            public TriggerPort[] ExtraTriggerPorts { get; set; }
        }
    }
}
