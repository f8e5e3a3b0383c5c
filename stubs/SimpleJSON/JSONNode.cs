// Stands in for SimpleJSON: the JSONNode base with its conversions, JSON.Parse and the parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public abstract class JSONNode
    {
        // A key or index that is not there reads as this node: null-like, "" and 0.
        internal static readonly JSONNode Missing = new JSONMissing();

        public virtual JSONNode this[int aIndex] { get { return Missing; } set { } }
        public virtual JSONNode this[string aKey] { get { return Missing; } set { } }
        public virtual string Value { get { return string.Empty; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual bool IsNull { get { return false; } }
        public virtual IEnumerable<string> Keys { get { return Array.Empty<string>(); } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public void Add(JSONNode aItem) { Add(null, aItem); }
        public virtual bool HasKey(string aKey) { return false; }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual IEnumerator<JSONNode> GetEnumerator() { yield break; }

        public virtual double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }
        public float AsFloat { get { return (float)AsDouble; } }
        public int AsInt { get { return (int)AsDouble; } }
        public virtual long AsLong
        {
            get
            {
                long l;
                return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)AsDouble;
            }
        }
        public bool AsBool
        {
            get
            {
                bool b;
                // Text that is not true or false counts as true only when it reads as a nonzero
                // number, so "yes" gives false; SimpleJSON counts any non-empty text as true.
                return bool.TryParse(Value, out b) ? b : AsDouble != 0;
            }
        }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        internal abstract void Write(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator JSONNode(long n) { return new JSONNumber(n); }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        // Goes through the float's shortest text, so 0.1f is written as 0.1.
        public static implicit operator JSONNode(float n) { return new JSONNumber(double.Parse(n.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }

        public static implicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }
        public static implicit operator int(JSONNode n) { return ReferenceEquals(n, null) ? 0 : n.AsInt; }
        public static implicit operator long(JSONNode n) { return ReferenceEquals(n, null) ? 0 : n.AsLong; }
        public static implicit operator double(JSONNode n) { return ReferenceEquals(n, null) ? 0 : n.AsDouble; }
        public static implicit operator float(JSONNode n) { return ReferenceEquals(n, null) ? 0 : n.AsFloat; }
        public static implicit operator bool(JSONNode n) { return !ReferenceEquals(n, null) && n.AsBool; }

        // A missing key and a JSON null both compare equal to null.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            bool bNull = b == null || (b is JSONNode && ((JSONNode)b).IsNull);
            return aNull && bNull;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// This parser is strict: any text after the value, a key not in double quotes or an
        /// unknown token throws FormatException, whereas SimpleJSON's own parser reads such text
        /// leniently and accepts, for example, unquoted keys.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ParseValue(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            if (i < aJSON.Length)
            {
                throw new FormatException("JSON: unexpected '" + aJSON[i] + "' at " + i);
            }
            return node;
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }
        }

        static void Expect(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c)
            {
                throw new FormatException("JSON: expected '" + c + "' at " + i);
            }
            i++;
        }

        static JSONNode ParseValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length)
            {
                throw new FormatException("JSON: unexpected end");
            }
            char c = s[i];
            if (c == '{')
            {
                JSONObject obj = new JSONObject();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}')
                {
                    i++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace(s, ref i);
                    if (i >= s.Length || s[i] != '"')
                    {
                        throw new FormatException("JSON: expected a key at " + i);
                    }
                    string key = ParseString(s, ref i);
                    Expect(s, ref i, ':');
                    obj.Add(key, ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    Expect(s, ref i, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']')
                {
                    i++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    Expect(s, ref i, ']');
                    return arr;
                }
            }
            if (c == '"')
            {
                return new JSONString(ParseString(s, ref i));
            }
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
            {
                i++;
            }
            string token = s.Substring(start, i - start);
            switch (token)
            {
                case "true": return new JSONBool(true);
                case "false": return new JSONBool(false);
                case "null": return new JSONNull();
            }
            double d;
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return new JSONNumber(d);
            }
            throw new FormatException("JSON: unexpected '" + c + "' at " + start);
        }

        static string ParseString(string s, ref int i)
        {
            StringBuilder sb = new StringBuilder();
            i++;
            while (i < s.Length && s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (i >= s.Length)
                {
                    break;
                }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            if (i >= s.Length)
            {
                throw new FormatException("JSON: unterminated string");
            }
            i++;
            return sb.ToString();
        }
    }

    /// <summary>
    /// Unlike SimpleJSON's lazy creator, assigning through this node adds nothing to its parent,
    /// and AsArray and AsObject hand back a new container each time that is not attached to
    /// anything.
    /// </summary>
    internal sealed class JSONMissing : JSONNode
    {
        public override bool IsNull { get { return true; } }
        public override JSONArray AsArray { get { return new JSONArray(); } }
        public override JSONObject AsObject { get { return new JSONObject(); } }
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }
}
