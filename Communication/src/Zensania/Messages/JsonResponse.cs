/*
 * Base for JSON responses. It encodes a subclass payload plus a cmd field exactly as JsonRequest
 * does, but uses the JsonResponse message type and a Type equal to the bare command name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Communication.Zensania.Messages
{
	public abstract class JsonResponse : ZensaniaMessage
	{
		protected abstract JsonCommandType CommandType { get; }

		public JsonResponse(Destination d) : base(d)
		{ }

		protected sealed override ZensaniaMessageType MessageType => ZensaniaMessageType.JsonResponse;

		public override string Type => this.CommandType.ToString();

		public override string Raw => "JSON: " + this.EncodeToJson() + " Binary: " + base.Raw;

		protected abstract object GetPayload();

		private string EncodeToJson()
		{
			// JObject.Add throws if the serialized payload already contains a cmd property.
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
