// Stand-in for the SimpleJSON plugin (JSON, JSONNode, JSONArray, JSONClass): the members the game
// calls. Text is parsed with System.Text.Json into a small tree of nodes. A key or index that is not
// there gives a "missing" node: it compares equal to null and reads as "" / 0 / false / Count 0,
// and indexing it again gives the missing node again. A JSON null reads the same way.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public class JSONNode
    {
        internal static readonly JSONNode Missing = new JSONNode(JsonValueKind.Undefined, "", "");

        readonly JsonValueKind kind;
        readonly string value;   // the text of a string, number or bool
        readonly string raw;     // the node's JSON text

        internal JSONNode(JsonValueKind kind, string value, string raw)
        {
            this.kind = kind;
            this.value = value;
            this.raw = raw;
        }

        /// <summary>Parses JSON text. Empty text gives the missing node; text that is not JSON
        /// throws a JsonException.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return Missing;
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return FromElement(doc.RootElement);
            }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass(e.GetRawText());
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj.Set(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray(e.GetRawText());
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.items.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONNode(e.ValueKind, e.GetString(), e.GetRawText());
                case JsonValueKind.Null:
                    return new JSONNode(e.ValueKind, "", "null");
                default: // Number, True, False: their JSON text is their value
                    return new JSONNode(e.ValueKind, e.GetRawText(), e.GetRawText());
            }
        }

        bool IsNullLike
        {
            get { return kind == JsonValueKind.Undefined || kind == JsonValueKind.Null; }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return Missing; }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return Missing; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>The text of a string, number or bool; "" for anything else.</summary>
        public string Value
        {
            get { return value; }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                double d;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (int)d;
                return 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        /// <summary>true for JSON true, the text "true" (any case) or a non-zero number.</summary>
        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(value, out b))
                    return b;
                double d;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        /// <summary>This node as an array; an empty array for the missing node, null for a node
        /// that is there but is not an array.</summary>
        public JSONArray AsArray
        {
            get
            {
                if (kind == JsonValueKind.Undefined)
                    return new JSONArray("[]");
                return this as JSONArray;
            }
        }

        /// <summary>The node's JSON text (a string comes quoted); "" for the missing node.</summary>
        public override string ToString()
        {
            return raw;
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, JSONNode b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
            bool bNull = ReferenceEquals(b, null) || b.IsNullLike;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, JSONNode b)
        {
            return !(a == b);
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        internal JSONArray(string raw) : base(JsonValueKind.Array, "", raw)
        {
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : Missing; }
        }

        public override int Count
        {
            get { return items.Count; }
        }
    }

    /// <summary>A JSON object: read by key, or by position in the order of the text.</summary>
    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> byKey = new Dictionary<string, JSONNode>();
        readonly List<JSONNode> inOrder = new List<JSONNode>();

        internal JSONClass(string raw) : base(JsonValueKind.Object, "", raw)
        {
        }

        internal void Set(string key, JSONNode node)
        {
            JSONNode old;
            if (byKey.TryGetValue(key, out old))
                inOrder[inOrder.IndexOf(old)] = node;
            else
                inOrder.Add(node);
            byKey[key] = node;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return aKey != null && byKey.TryGetValue(aKey, out node) ? node : Missing;
            }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < inOrder.Count ? inOrder[aIndex] : Missing; }
        }

        public override int Count
        {
            get { return inOrder.Count; }
        }
    }
}
