/*
 * Device reply to a panel-column update, using the same byte layout as UpdatePanelRequest: index,
 * group id, preset id, button count, argument pairs and an optional dynamic-groups pair. It can be
 * decoded from those bytes or built from a column and an option for encoding.
 */
using System.Collections.Generic;
using System.Linq;

namespace Communication.Zensania.Messages
{
    public class UpdatePanelResponse : PanelMessage
    {
        /// <summary>
        /// Getter-only, so after construction only the column's own properties can change; the
        /// initializer gives the decoding constructor an object to fill.
        /// </summary>
        public PanelColumn Column { get; } = new PanelColumn();
        
        public UpdatePanelResponse(Destination d, PanelColumn column, Option<bool> useDynamicGroups) : base(d)
        {
            this.Column = column;
            UseDynamicGroups = useDynamicGroups;
        }

        public UpdatePanelResponse(Destination d, byte[] payload) : base(d)
        {
            // Bytes 0 to 3 are index, group id, preset id and button count, and argument pairs
            // follow from byte 4. Two buttons therefore occupy bytes 4 to 7.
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

            // A reply that ends after the button pairs leaves UseDynamicGroups at its default, not
            // supported.
            if (curr == payload.Length) return;
            
            // Only a byte equal to 1 counts as true for either flag.
            UseDynamicGroups = new Option<bool>
            {
                IsSupported = payload[curr++] == 1, 
                Value = payload[curr++] == 1
            };
        }

        public Option<bool> UseDynamicGroups { get; }

        protected override PanelMessageType SubType => PanelMessageType.UpdatePanelResponse;

        protected override byte[] GetPayload()
        {
            var buttonData = Column.ButtonArguments.SelectMany(arg => new[] {(byte) arg.Arg1, (byte) arg.Arg2});
            // Mirrors the decoder's order and always appends both option bytes, so the output is
            // four plus twice the button count plus two bytes long.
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
