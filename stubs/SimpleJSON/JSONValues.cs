// Stands in for SimpleJSON's value nodes: JSONString, JSONNumber, JSONBool and JSONNull.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        string data;

        public JSONString(string aData)
        {
            data = aData;
        }

        public override string Value { get { return data; } set { data = value; } }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, data);
        }
    }

    public class JSONNumber : JSONNode
    {
        double data;

        public JSONNumber(double aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
            // Text that does not parse sets the number to 0, because TryParse always writes its
            // out value; SimpleJSON keeps the old number.
            set { double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out data); }
        }
        public override double AsDouble { get { return data; } }
        public override long AsLong { get { return (long)data; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        bool data;

        public JSONBool(bool aData)
        {
            data = aData;
        }

        /// <summary>
        /// In the same way, text that is not a bool sets false here.
        /// </summary>
        public override string Value { get { return data ? "true" : "false"; } set { bool.TryParse(value, out data); } }
        public override double AsDouble { get { return data ? 1 : 0; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    public class JSONNull : JSONNode
    {
        public override bool IsNull { get { return true; } }
        public override string Value { get { return "null"; } set { } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
