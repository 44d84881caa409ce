// Stand-in for the SimpleJSON library: JSONNode with the members the project calls, handing on to
// System.Text.Json. A missing key reads as a node that equals null, whose Value is empty, and that
// can be assigned (node["cd"].AsInt = 5 adds cd).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        JsonNode node;
        readonly JsonObject owner;
        readonly string key;

        JSONNode(JsonNode node, JsonObject owner = null, string key = null)
        {
            this.node = node;
            this.owner = owner;
            this.key = key;
        }

        /// <summary>Null for empty or unparseable text.</summary>
        public static JSONNode Parse(string text)
        {
            try
            {
                JsonNode node = JsonNode.Parse(text);
                return node == null ? null : new JSONNode(node);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                var obj = node as JsonObject;
                return new JSONNode(obj?[key], obj, key);
            }
            set => ((JsonObject)node)[key] = value?.node?.DeepClone();
        }

        public JSONNode this[int index] => new JSONNode(((JsonArray)node)[index]);

        public IEnumerable<JSONNode> Childs => node switch
        {
            JsonObject obj => obj.Select(pair => new JSONNode(pair.Value, obj, pair.Key)),
            JsonArray array => array.Select(item => new JSONNode(item)),
            _ => Enumerable.Empty<JSONNode>()
        };

        public int Count => node switch { JsonObject obj => obj.Count, JsonArray array => array.Count, _ => 0 };

        public void Add(JSONNode item) => ((JsonArray)node).Add(item?.node?.DeepClone());

        public void Remove(int index) => ((JsonArray)node).RemoveAt(index);

        public string Value => node is JsonValue value
            ? (value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString())
            : "";

        public int AsInt
        {
            get
            {
                int.TryParse(Value, out int result);
                return result;
            }
            set
            {
                node = JsonValue.Create(value);
                if (owner != null) owner[key] = node;
            }
        }

        public override string ToString() => node?.ToJsonString() ?? "";

        public static bool operator ==(JSONNode a, object b) => b == null ? a is null || a.node == null : ReferenceEquals(a, b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => node?.GetHashCode() ?? 0;
    }
}
