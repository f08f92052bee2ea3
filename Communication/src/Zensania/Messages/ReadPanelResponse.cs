/*
 * Decodes and encodes a panel's full state. The payload holds a count-prefixed list of columns,
 * each with a group id, a preset id and count-prefixed argument pairs for its buttons. It then
 * holds a count-prefixed list of presets, each a count-prefixed list of button bytes, and
 * optionally two trailing bytes for the dynamic-groups option. Parsing fills a PanelState, and
 * GetPayload writes the same order back, always including the trailing pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Communication.Zensania.Messages
{
    /// <summary>
    /// Pairs a value with a flag telling whether the device reports the feature at all; the default
    /// has IsSupported false.
    /// </summary>
    public struct Option<T>
    {
        public bool IsSupported { get; set; }
        public T Value { get; set; }
    }
    public class PanelState
    {
        public List<List<PanelButtonType>> Presets { get; set; } = new List<List<PanelButtonType>>();
        public List<PanelColumn> Columns { get; set;  } = new List<PanelColumn>();
        public Option<bool> UseDynamicGroups { get; set; }
    }

    public class PanelColumn
    {
        public int Index { get; set; }
        public int GroupId { get; set; }
        public int PresetId { get; set; }
        public List<PanelColumnButton> ButtonArguments { get; set; }
    }

    public class PanelColumnButton
    {
        /// <summary>
        /// Null arguments become 0.
        /// </summary>
        public PanelColumnButton(int? arg1, int? arg2)
        {
            Arg1 = arg1 ?? 0;
            Arg2 = arg2 ?? 0;
        }

        public int Arg1 { get;}
        public int Arg2 { get;}
    }
    
    public class ReadPanelResponse : PanelMessage
    {
        private PanelState state;
        
        public ReadPanelResponse(Destination d, byte[] payload) : base(d)
        {
            state = new PanelState();
            // <numCol> <grp1> <pre1> <nButton1> <o1><p1> <o2><p2> ... <on><pn> <numPre> <nB1> <b1> <b2> ... <bn> <nB2> <b1> <b2> ... <bm>...............
            
            var curr = 0;
            // A single cursor shared by every read below, so the reads must follow the wire order
            // exactly; reading past the end throws IndexOutOfRangeException.
            byte nextByte() => payload[curr++];
            var numCol = nextByte();
            for (var i = 0; i < numCol; i++)
            {
                var groupId = nextByte();
                var presetId = nextByte();
                var nButton = nextByte();
                var buttonArgs = new List<PanelColumnButton>();
                for (var b = 0; b < nButton; b++)
                {
                    var arg1 = nextByte();
                    var arg2 = nextByte();
                    buttonArgs.Add(new PanelColumnButton(arg1, arg2));
                }
                // Index is the column's position in the payload, not a byte read from it.
                state.Columns.Add(new PanelColumn{Index = i,GroupId = groupId,PresetId = presetId,ButtonArguments = buttonArgs});
            }
            
            var numPre = nextByte();
            for (var i = 0; i < numPre; i++)
            {
                var nButton = nextByte();
                var preset = new List<PanelButtonType>();
                for (var b = 0; b < nButton; b++)
                {
                    var btnId = nextByte();
                    // Decoding goes through PanelHelper, while GetPayload casts the enum straight
                    // to a byte.
                    preset.Add(PanelHelper.FromButtonByte(btnId));
                }
                state.Presets.Add(preset);
            }

            // Payloads that end after the presets leave UseDynamicGroups at its default. For
            // example, 01 02 03 01 0A 0B 00 gives one column (group 2, preset 3, button args 10
            // and 11), no presets, and nothing further.
            if (curr == payload.Length) return;

            // The first byte is the supported flag and the second the value; only 1 counts as
            // true.
            state.UseDynamicGroups = new Option<bool>
            {
                IsSupported = nextByte() == 1, 
                Value = nextByte() == 1
            };
        }

        /// <summary>
        /// Wraps an existing state for encoding.
        /// </summary>
        public ReadPanelResponse(Destination d, PanelState state) : base(d)
        {
            this.state = state;
        }

        public PanelState Panel => state;
        
        protected override PanelMessageType SubType => PanelMessageType.ReadPanelResponse;

        protected override byte[] GetPayload()
        {

            // Per column, writes the group id, preset id and button count, then each Arg1/Arg2
            // pair, each truncated to a byte.
            var columnData = state.Columns.SelectMany(col =>
                new[] {(byte) col.GroupId, (byte) col.PresetId, (byte) col.ButtonArguments.Count()}.Concat(
                    col.ButtonArguments.SelectMany(b =>
                        new[] {(byte) b.Arg1, (byte) b.Arg2}
                    )));

            var presetData = state.Presets.SelectMany(p =>
                new[] {(byte) p.Count}.Concat(
                    p.Select(b => (byte) b)));

            // Always written, so an encoded payload always carries the optional pair, even when
            // the state came from a payload without it.
            var dynamicCol = new[] { state.UseDynamicGroups.IsSupported.ToByte(), state.UseDynamicGroups.Value.ToByte() };

            return new[] {(byte) state.Columns.Count}
                .Concat(columnData)
                .Concat(new[] {(byte) state.Presets.Count})
                .Concat(presetData)
                .Concat(dynamicCol)
                .ToArray();
        }
    }
}
