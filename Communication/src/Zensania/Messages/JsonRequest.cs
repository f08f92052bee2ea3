/*
 * Base for JSON requests. Subclasses supply a command type and a payload object, and the sealed
 * EncodePayload turns them into JSON text and then bytes. Type adds Request to the command name,
 * and Raw shows the JSON beside the base binary form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Communication.Zensania.Messages
{
	public abstract class JsonRequest : ZensaniaMessage
	{
		protected abstract JsonCommandType CommandType { get; }

		public JsonRequest(Destination d) : base(d)
		{ }

		protected sealed override ZensaniaMessageType MessageType => ZensaniaMessageType.Json;

		public override string Type => this.CommandType.ToString() + "Request";

		public override string Raw => "JSON: " + this.EncodeToJson() + " Binary: " + base.Raw;

		protected abstract object GetPayload();

		private string EncodeToJson()
		{
			// The payload is serialized with the shared settings first, then cmd is added. A
			// payload that already has a cmd property makes JObject.Add throw.
			JObject json = JObject.FromObject(this.GetPayload(), JsonSerializer.Create(Json.GetSerializerSettings()));
			json.Add("cmd", this.CommandType.ToCmdString());
			return Json.Serialize(json);
		}

		protected sealed override byte[] EncodePayload()
		{
			return this.EncodeToJson().Bytes();
		}
	}
}
