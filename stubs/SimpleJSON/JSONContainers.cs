// Stands in for SimpleJSON's JSONArray and JSONObject (key order is kept; Add on a key replaces it).
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            // An index out of range gives the shared Missing node, not SimpleJSON's lazy creator,
            // so nothing assigned through it is added to this array.
            get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : Missing; }
            set
            {
                if (aIndex >= 0 && aIndex < list.Count)
                {
                    list[aIndex] = value ?? new JSONNull();
                }
                else
                {
                    Add(value);
                }
            }
        }
        public override int Count { get { return list.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            list.Add(aItem ?? new JSONNull());
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<string> keys = new List<string>();
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                // A missing key also gives Missing, so node["a"]["b"] = x adds nothing here, where
                // SimpleJSON would create "a" as an object.
                return aKey != null && dict.TryGetValue(aKey, out n) ? n : Missing;
            }
            set { Add(aKey, value); }
        }
        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < keys.Count ? dict[keys[aIndex]] : Missing; }
            set
            {
                if (aIndex >= 0 && aIndex < keys.Count)
                {
                    dict[keys[aIndex]] = value ?? new JSONNull();
                }
            }
        }
        public override int Count { get { return keys.Count; } }
        public override IEnumerable<string> Keys { get { return keys.ToArray(); } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
            {
                aKey = Guid.NewGuid().ToString();
            }
            if (!dict.ContainsKey(aKey))
            {
                keys.Add(aKey);
            }
            dict[aKey] = aItem ?? new JSONNull();
        }

        public override bool HasKey(string aKey)
        {
            return aKey != null && dict.ContainsKey(aKey);
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode n;
            if (aKey == null || !dict.TryGetValue(aKey, out n))
            {
                return null;
            }
            dict.Remove(aKey);
            keys.Remove(aKey);
            return n;
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            foreach (string k in keys)
            {
                yield return dict[k];
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, keys[i]);
                sb.Append(':');
                dict[keys[i]].Write(sb);
            }
            sb.Append('}');
        }
    }
}
