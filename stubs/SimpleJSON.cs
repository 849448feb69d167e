// Plain stand-in for the SimpleJSON plug-in: it hands the parsing on to System.Text.Json. A missing
// key or index gives an empty node (Value "", AsInt 0, Count 0); empty text parses to null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected JsonElement element;

        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return Wrap(document.RootElement.Clone());
            }
        }

        static JSONNode Wrap(JsonElement element)
        {
            JSONNode node = element.ValueKind == JsonValueKind.Array ? new JSONArray() : new JSONNode();
            node.element = element;
            return node;
        }

        public JSONNode this[string key]
        {
            get
            {
                // A missing key gives a new node that is not null here, whereas SimpleJSON's lazy
                // node compares equal to null, so null checks on missing keys differ in this stub.
                return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value) ? Wrap(value) : new JSONNode();
            }
        }

        public JSONNode this[int index]
        {
            get { return index >= 0 && index < Count ? Wrap(element[index]) : new JSONNode(); }
        }

        public int Count
        {
            get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
        }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    default:
                        return "";
                }
            }
        }

        public float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : 0; }
        }

        public int AsInt
        {
            get { return (int)AsFloat; }
        }

        public JSONArray AsArray
        {
            // A node that is not an array gives an empty array here, whereas SimpleJSON returns
            // null.
            get { return this as JSONArray ?? new JSONArray(); }
        }

        public override string ToString()
        {
            return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }
    }

    public class JSONArray : JSONNode
    {
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Parse(text);
        }
    }
}
