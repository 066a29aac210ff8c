// Stand-in for SimpleJSON: parsing handed on to Newtonsoft.Json's JToken.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Empty text gives a node without children; invalid JSON throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return new JSONNode(JValue.CreateNull());
            using var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
            return new JSONNode(JToken.ReadFrom(reader));
        }
    }

    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        /// <summary>The values of an object's members or an array's items, in order.</summary>
        public virtual IEnumerable<JSONNode> Children
        {
            get
            {
                if (token is JObject obj)
                    foreach (var p in obj.Properties())
                        yield return new JSONNode(p.Value);
                else if (token is JArray array)
                    foreach (var item in array)
                        yield return new JSONNode(item);
            }
        }

        /// <summary>Compact JSON of this node.</summary>
        public override string ToString() => token.ToString(Formatting.None);
    }
}
