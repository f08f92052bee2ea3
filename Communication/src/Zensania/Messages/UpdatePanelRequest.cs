/*
 * Carries a change to a single panel column and the dynamic-groups option. The payload is the
 * column index, group id and preset id, a button count, then an Arg1/Arg2 byte pair per button,
 * and optionally the two dynamic-groups bytes. One constructor decodes those bytes; the other
 * wraps existing values for sending.
 */
using System.Collections.Generic;
using System.Linq;

namespace Communication.Zensania.Messages
{
    public class UpdatePanelRequest : PanelMessage
    {
        /// <summary>
        /// The initializer gives the byte-decoding constructor an object to fill; the other
        /// constructor replaces it.
        /// </summary>
        public PanelColumn Column { get; set; } = new PanelColumn();
        
        public UpdatePanelRequest(Destination d, PanelColumn column, Option<bool> useDynamicGroups) : base(d)
        {
            Column = column;
            UseDynamicGroups = useDynamicGroups;
        }

        public UpdatePanelRequest(Destination d, byte[] payload) : base(d)
        {
            // Payload 01 04 02 02 01 02 03 04 01 00 decodes to column 1, group 4, preset 2,
            // buttons (1,2) and (3,4), and the option supported but off.
            Column.Index = payload[0];
            Column.GroupId = payload[1];
            Column.PresetId = payload[2];
            var nButton = payload[3];
            
            var buttonArgs = new List<PanelColumnButton>();
            var curr = 4;
            for (var b = 0; b < nButton; b++)
            {
                var arg1 = payload[curr++];
                var arg2 = payload[curr++];
                buttonArgs.Add(new PanelColumnButton(arg1, arg2));
            }
            Column.ButtonArguments = buttonArgs;

            // Without trailing bytes, UseDynamicGroups keeps its default, with IsSupported false.
            if (curr == payload.Length) return;
            
            UseDynamicGroups = new Option<bool>
            {
                IsSupported = payload[curr++] == 1, 
                Value = payload[curr++] == 1
            };
        }

        public Option<bool> UseDynamicGroups { get; }

        protected override PanelMessageType SubType => PanelMessageType.UpdatePanelRequest;

        protected override byte[] GetPayload()
        {
            var buttonData = Column.ButtonArguments.SelectMany(arg => new[] {(byte) arg.Arg1, (byte) arg.Arg2});
            // The dynamic-groups pair is always appended, so encoding the example above reproduces
            // its ten bytes.
            return new[]
                {
                    (byte) Column.Index, 
                    (byte) Column.GroupId, 
                    (byte) Column.PresetId, 
                    (byte) Column.ButtonArguments.Count
                }
                .Concat(buttonData)
                .Concat(new[] {UseDynamicGroups.IsSupported.ToByte(), UseDynamicGroups.Value.ToByte() })
                .ToArray();
        }
    }
}
