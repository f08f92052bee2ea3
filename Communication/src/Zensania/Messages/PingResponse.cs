/*
 * Describes a unit's ping reply: its name, optional group membership and capabilities. A reply can
 * be built either from those values or from fixed raw bytes, and the raw bytes take precedence
 * when encoding. The encoded form is the null-terminated unit name, then the group id, a
 * master-level byte and the null-terminated group name.
 */
using System.Linq;

namespace Communication.Zensania.Messages
{
    public class UnitCapabilities
    {
        public bool CanBeMaster { get; set; }
        /// <summary>
        /// Defaults to true; PingResponseBuilder clears it for some unit types.
        /// </summary>
        public bool HasDelay { get; set; } = true;
        public bool SupportsDynamicBassLevel { get; set; }
    }

    public class Group
    {
        public Group(int groupId, bool isMaster, string name)
        {
            GroupId = groupId;
            IsMaster = isMaster;
            Name = name;
        }

        /// <summary>
        /// Returns a new instance on each access, with group id 0, not master and an empty name.
        /// </summary>
        public static Group NoGroup => new Group(0, false, string.Empty);

        public int GroupId { get; }
        public bool IsMaster { get; }
        public string Name { get; }
    }

    public class PingResponse : ZensaniaMessage
    {
        private readonly byte[] _payload;

        /// <summary>
        /// Builds a reply that re-emits the given bytes verbatim; Name, Group and Capabilities stay
        /// unset on such an instance.
        /// </summary>
        public static PingResponse GetFakeEnvResponse(Destination d, byte[] payload)
        {
            return new PingResponse(d, payload);
        }

        private PingResponse(Destination d, byte[] payload) : base(d)
        {
            _payload = payload;
        }

        public PingResponse(Destination d, string name, Group group, UnitCapabilities capabilities) : base(d)
        {
            Name = name;
            Group = group;
            Capabilities = capabilities;
        }
        
        public string Name { get; private set; }
        public Group Group { get; set; }
        public UnitCapabilities Capabilities { get; set; }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.PingResponse;

        protected override byte[] EncodePayload()
        {
            // A raw-payload instance bypasses field encoding entirely.
            if (_payload != null) return _payload;

            var groupId = (byte) (Group?.GroupId ?? 0);
            // When the unit can be master, the level comes from the group's IsMaster flag;
            // otherwise it is the numeric value of MasterState.CannotBeMaster. A null Group yields
            // 0 in the first case.
            var level = (byte) ((Capabilities.CanBeMaster) 
                ? (Group?.IsMaster.ToByte() ?? 0) 
                : (int) MasterState.CannotBeMaster);
            // With no group, a single zero byte stands in for an empty null-terminated name.
            var groupName = Group?.Name.NullTermBytes() ?? new byte[1];

            return Name.NullTermBytes()
                .Concat(new[] {groupId, level})
                .Concat(groupName)
                .ToArray();
        } 
    }
}
