using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using NortaZo.TC.Globals;

namespace NortaZo.TC.ServiceClients
{
    /// <summary>
    /// How clients and TORDAVEX services talk over TCP: each message is a 4-byte length followed by the
    /// [Serializable] object written with BinaryFormatter. A client sends requests; the service answers them in
    /// the order they came, on the same connection, and between answers pushes the events the client subscribed for.
    /// A message is read through an allow-list of the types messages are made of; any other type it names is refused.
    /// </summary>
    public static class ServiceWire
    {
        // The assemblies of the message classes (the alarm report carries the DAL's typed alarm table) and the framework
        // types the messages carry besides primitives and arrays (a DataTable's serialized form holds a Version).
        private static readonly string[] messageAssemblies = { "NortaZo.TC.Globals", "NortaZo.TC.BACGlobals", "NortaZo.TC.KMDGlobals",
            "NortaZo.TC.IntegrationGlobals", "NortaZo.TC.ServiceClients", "NortaZo.TC.DAL" };
        private static readonly string[] frameworkTypes = { "System.String", "System.DateTime", "System.DayOfWeek", "System.Version", "System.Data.DataTable",
            "System.Collections.Generic.List`1", "System.Collections.Generic.Dictionary`2", "System.Collections.Generic.KeyValuePair`2",
            "System.Collections.Generic.GenericEqualityComparer`1", "System.Collections.Generic.EnumEqualityComparer`1",
            "System.Collections.Generic.ObjectEqualityComparer`1" };

        public static void Write(Stream stream, object message)
        {
            MemoryStream body = new MemoryStream();
            body.Write(new byte[4], 0, 4);
            new BinaryFormatter().Serialize(body, message);
            byte[] frame = body.ToArray();
            BitConverter.GetBytes(frame.Length - 4).CopyTo(frame, 0);
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>Reads the next message; null when the other end closed the connection.</summary>
        public static object Read(Stream stream)
        {
            byte[] length = readExactly(stream, 4);
            byte[] body = length == null ? null : readExactly(stream, BitConverter.ToInt32(length, 0));
            return body == null ? null : new BinaryFormatter { Binder = new MessageBinder() }.Deserialize(new MemoryStream(body));
        }

        private static byte[] readExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }
            }
            return buffer;
        }

        private static bool isMessageType(Type type)
        {
            if (type.HasElementType)
            {
                return isMessageType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return frameworkTypes.Contains(type.GetGenericTypeDefinition().FullName) && type.GetGenericArguments().All(isMessageType);
            }
            return type.IsPrimitive || frameworkTypes.Contains(type.FullName) || messageAssemblies.Contains(type.Assembly.GetName().Name);
        }

        private class MessageBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName,
                    name => name.Name == "mscorlib" || name.Name == "System.Data" || messageAssemblies.Contains(name.Name) ? Assembly.Load(name) : null, null);
                if (type == null || !isMessageType(type))
                {
                    throw new SerializationException("A message names the type " + typeName + ", which is none of the messages' types.");
                }
                return type;
            }
        }
    }

    /// <summary>
    /// Asks the service to push its events of one type on this connection (sent by <see cref="ServiceClient.SubscribeForEvent"/>).
    /// </summary>
    [Serializable]
    public class RequestSubscribeEvent : Request
    {
        public RequestSubscribeEvent(int serviceID, string eventTypeName)
            : base(serviceID)
        {
            EventTypeName = eventTypeName;
        }

        /// <summary>The full name of the event type.</summary>
        public string EventTypeName { get; }
    }
}
