// Stand-in for SimpleJSON: a node over System.Text.Json, with the indexer and AsBool that the game reads.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement element;
		readonly bool exists;

		internal JSONNode(JsonElement element, bool exists)
		{
			this.element = element;
			this.exists = exists;
		}

		public JSONNode this[string key]
		{
			get
			{
				if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement child)) return new JSONNode(child, true);
				return new JSONNode(default(JsonElement), false);
			}
		}

		/// <summary>true, or the string "true"; anything else is false.</summary>
		public bool AsBool
		{
			get
			{
				if (!exists) return false;
				if (element.ValueKind == JsonValueKind.True) return true;
				return element.ValueKind == JsonValueKind.String && bool.TryParse(element.GetString(), out bool b) && b;
			}
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return new JSONNode(JsonDocument.Parse(aJSON).RootElement, true); }
	}
}
