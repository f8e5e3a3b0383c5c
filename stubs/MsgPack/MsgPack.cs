// Stands in for GameDevWare.Serialization's MsgPack: hands on to the MessagePack package, writing
// objects as maps of their public member names, as GameDevWare's MsgPack does.
using System;
using System.IO;
using MessagePack;
using MessagePack.Resolvers;

namespace GameDevWare.Serialization
{
    [Flags]
    public enum SerializationOptions { None = 0, SuppressTypeInformation = 1 }

    public static class MsgPack
    {
        static readonly MessagePackSerializerOptions options = ContractlessStandardResolver.Options;

        public static void Serialize<T>(T value, Stream msgPackOutput, SerializationOptions options = SerializationOptions.None)
        {
            MessagePackSerializer.Serialize(msgPackOutput, value, MsgPack.options);
        }

        public static T Deserialize<T>(Stream msgPackInput)
        {
            return MessagePackSerializer.Deserialize<T>(msgPackInput, options);
        }
    }
}
