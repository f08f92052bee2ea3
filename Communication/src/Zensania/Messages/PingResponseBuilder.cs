/*
 * Turns a raw ping reply payload into one or more PingResponse objects. The payload is an ASCII
 * unit name, optionally followed by a zero terminator and a run of group records. Each record is a
 * group id byte, a master-state byte and a zero-terminated name. Capabilities are derived from the
 * destination's unit type, and CanBeMaster is set from each group's master-state byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Communication.Zensania.Messages
{
    public static class PingResponseBuilder
    {
        /// <summary>
        /// Ends the unit name and each group name in the payload.
        /// </summary>
        private const byte NameTerminator = 0;

        public static IEnumerable<PingResponse> FromPayload(Destination d, byte[] payload)
        {
            var responses = new List<PingResponse>();

            if (!payload.Any())
            {
                // An empty payload still produces one reply, named "Unnamed unit" and with no
                // group.
                responses.Add(GetBaseResponse(d));
            }
            else if (!payload.Contains(NameTerminator))
            {
                // Without a terminator, the whole payload is treated as the name and no groups are
                // parsed.
                var name = Encoding.ASCII.GetString(payload);
                responses.Add(GetBaseResponse(d, name));
            }
            else
            {
                var firstZero = Array.IndexOf(payload, NameTerminator);
                var name = Encoding.ASCII.GetString(payload, 0, firstZero);
                // Group records start right after the name's terminator.
                var groups = ParseGroups(payload, firstZero + 1);
                
                // No complete group gives a single reply with the name and no group. A single group
                // keeps the original destination; several groups each get their own channel.
                if (!groups.Any())
                {
                    responses.Add(GetBaseResponse(d, name));
                }
                else if (groups.Count() == 1)
                {
                    // 1 response
                    var capabilities = GetBaseCapabilities(d.Type);
                    // Item2 is true unless the group's state byte is CannotBeMaster.
                    capabilities.CanBeMaster = groups.First().Item2;

                    responses.Add(new PingResponse(d, name, groups.First().Item1, capabilities));
                }
                else
                {
                    // one response per group, each on its own channel
                    for (var i = 0; i < groups.Count(); i++)
                    {
                        var childDestination = new Destination(d);
                        // Channels are numbered from 1 in group order, so three groups produce
                        // replies on channels 1, 2 and 3, each a copy of the original destination.
                        childDestination.Channel = (ControlChannel)(i + 1);
                        var capabilities = GetBaseCapabilities(d.Type);
                        capabilities.CanBeMaster = groups[i].Item2;
                        responses.Add(new PingResponse(childDestination, name, groups[i].Item1, capabilities));
                    }
                }
                
                
            }

            return responses;
        }

        /// <summary>
        /// Reads consecutive group records from startIndex. For example, bytes 05 01 41 42 00 give
        /// group 5, master state 1 and name "AB", and parsing resumes after the zero. A trailing
        /// record without a terminator is not added.
        /// </summary>
        private static List<(Group,bool)> ParseGroups(byte[] buffer, int startIndex)
        {
            // Starts the search two bytes past the record start, so a zero id or state byte is not
            // mistaken for the name terminator. It returns -1 when the name would start at or past
            // the buffer end.
            int nextEnd(int from)
            {
                if (from + 2 >= buffer.Length)
                    return -1;
                return Array.IndexOf(buffer, NameTerminator, from + 2);
            }
            
            var list = new List<(Group, bool)>();
            var curr = startIndex;
            var end = nextEnd(curr);
            
            while (end != -1)
            {
                var groupId = buffer[curr];
                var isMaster = (MasterState) buffer[curr + 1] == MasterState.True;
                // Any state other than CannotBeMaster counts, so both master and non-master states
                // yield true.
                var isSlave = (MasterState) buffer[curr + 1] != MasterState.CannotBeMaster; // if it's master or IDC it's also slave
                var name = Encoding.ASCII.GetString(buffer, curr + 2, end - (curr + 2));

                list.Add((new Group(groupId, isMaster, name), isSlave));
                curr = end + 1;
                end = nextEnd(curr);
            }

            return list;
        }

        /// <summary>
        /// Default name used when the payload supplies none.
        /// </summary>
        private static PingResponse GetBaseResponse(Destination destination, string name = "Unnamed unit")
        {
            var capabilities = GetBaseCapabilities(destination.Type);
            return new PingResponse(destination, name, Group.NoGroup, capabilities);
        }

        /// <summary>
        /// Starts from UnitCapabilities defaults, turns HasDelay off for Node4 and Node12, and
        /// turns SupportsDynamicBassLevel on for the listed amplifier and Rx11 types.
        /// </summary>
        private static UnitCapabilities GetBaseCapabilities(UnitType type)
        {
            var capabilities = new UnitCapabilities();
            if (type == UnitType.Node4) capabilities.HasDelay = false;
            if (type == UnitType.Node12) capabilities.HasDelay = false;

            if (type == UnitType.Amp250 || type == UnitType.Amp500 || type == UnitType.Amp120 ||
                type == UnitType.Rx11 || type == UnitType.Amp400)
                capabilities.SupportsDynamicBassLevel = true;

            return capabilities;
        }
    }
}
