// Plain stand-in for the SimpleJSON library (namespace SimpleJSON), over System.Text.Json, for running the game's scripts without Unity.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Blank text gives an empty node; malformed JSON throws (System.Text.Json.JsonException).
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return new JSONNode();
            }
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool exists;

        // A missing node: its Value is "" and its keys are missing too.
        public JSONNode()
        {
        }

        internal JSONNode(JsonElement element)
        {
            this.element = element;
            exists = true;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out JsonElement child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode();
            }
        }

        // The text of a string, number or bool; "null" for null; "" for objects, arrays and missing nodes.
        public string Value
        {
            get
            {
                if (!exists)
                {
                    return "";
                }
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    case JsonValueKind.Null: return "null";
                    default: return "";
                }
            }
        }

        public override string ToString() => exists ? element.GetRawText() : "";
    }
}
