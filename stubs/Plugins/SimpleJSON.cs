// Stand-in for the SimpleJSON library (JSON.Parse, JSONNode), written over System.Text.Json.Nodes.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }

    public class JSONNode
    {
        readonly JsonNode _node;

        JSONNode(JsonNode node) { _node = node; }

        public static JSONNode Parse(string aJSON) => new JSONNode(JsonNode.Parse(aJSON));

        public bool IsNull => _node == null;

        public int Count => _node is JsonArray array ? array.Count : _node is JsonObject obj ? obj.Count : 0;

        public JSONNode this[string aKey]
        {
            get
            {
                JsonNode value = null;
                (_node as JsonObject)?.TryGetPropertyValue(aKey, out value);
                return new JSONNode(value);
            }
            set
            {
                if (_node is JsonObject obj)
                    obj[aKey] = value?._node?.DeepClone();
            }
        }

        public JSONNode this[int aIndex] =>
            new JSONNode(_node is JsonArray array && aIndex >= 0 && aIndex < array.Count ? array[aIndex] : null);

        public string Value
        {
            get
            {
                if (!(_node is JsonValue value))
                    return "";
                string text;
                return value.TryGetValue(out text) ? text : value.ToJsonString();
            }
        }

        public float AsFloat => (float)AsDouble;

        public int AsInt => (int)AsDouble;

        public bool AsBool
        {
            get
            {
                bool b;
                // In this stub, a non-boolean string gives true only when it parses as a nonzero
                // number; SimpleJSON's own node returns true for any non-empty text.
                return bool.TryParse(Value, out b) ? b : AsDouble != 0;
            }
        }

        double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public static implicit operator string(JSONNode d) => d?.Value;

        public static implicit operator JSONNode(string s) => new JSONNode(s == null ? null : JsonValue.Create(s));
    }
}
