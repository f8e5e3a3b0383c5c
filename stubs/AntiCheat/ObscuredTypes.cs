// Stands in for Code Stage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt and
// ObscuredBool hold plain values, convert to and from int/bool, and save as a plain number/bool.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredInt
    {
        int value;

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    [JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredBool
    {
        bool value;

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { value = value }; }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    /// <summary>Writes an Obscured value as its plain JSON number or bool and reads it back.</summary>
    class ObscuredConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredBool);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredInt i)
            {
                writer.WriteValue((int)i);
            }
            else
            {
                writer.WriteValue((bool)(ObscuredBool)value);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == typeof(ObscuredInt))
            {
                return (ObscuredInt)Convert.ToInt32(reader.Value ?? 0);
            }
            return (ObscuredBool)Convert.ToBoolean(reader.Value ?? false);
        }
    }
}
