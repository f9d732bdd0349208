// Stand-in for Org.Json (part of Mono.Android): a JSON object read with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.Runtime;
using Java.Util;

namespace Org.Json
{
    [Register("org/json/JSONException", DoNotGenerateAcw = true)]
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message)
        {
        }
    }

    [Register("org/json/JSONObject", DoNotGenerateAcw = true)]
    public class JSONObject : Java.Lang.Object
    {
        readonly JsonObject json;

        public JSONObject(string json)
        {
            try
            {
                // Parsing is strict here, unlike Android's lenient org.json tokenizer: comments,
                // unquoted or single-quoted names, and text after the object are all rejected.
                this.json = JsonNode.Parse(json) as JsonObject;
            }
            catch (JsonException e)
            {
                throw new JSONException(e.Message);
            }
            if (this.json == null)
                throw new JSONException("Value " + json + " cannot be converted to JSONObject");
        }

        public IIterator Keys() => new KeyIterator(new List<string>(((IDictionary<string, JsonNode>)json).Keys).GetEnumerator());

        /// <summary>The value as text: strings as they are, other values as JSON.</summary>
        public string GetString(string name)
        {
            if (!json.TryGetPropertyValue(name, out JsonNode node))
                throw new JSONException("No value for " + name);
            if (node == null)
                return "null";
            // Numbers keep their written form, so 1e2 stays "1e2", where Android's org.json gives
            // "100.0".
            return node is JsonValue value && value.TryGetValue(out string text) ? text : node.ToJsonString();
        }

        sealed class KeyIterator : Java.Lang.Object, IIterator
        {
            List<string>.Enumerator keys;
            bool hasNext;

            internal KeyIterator(List<string>.Enumerator keys)
            {
                this.keys = keys;
                hasNext = this.keys.MoveNext();
            }

            public bool HasNext => hasNext;

            public Java.Lang.Object Next()
            {
                var key = new Java.Lang.String(keys.Current);
                hasNext = keys.MoveNext();
                return key;
            }
        }
    }
}
