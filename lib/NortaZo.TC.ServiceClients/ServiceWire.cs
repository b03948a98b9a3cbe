using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using NortaZo.TC.Globals;

namespace NortaZo.TC.ServiceClients
{
    /// <summary>
    /// How clients and TORDAVEX services talk over TCP: each message is a 4-byte length followed by the
    /// [Serializable] object written with BinaryFormatter. A client sends requests; the service answers them in
    /// the order they came, on the same connection, and between answers pushes the events the client subscribed for.
    /// </summary>
    public static class ServiceWire
    {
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
            return body == null ? null : new BinaryFormatter().Deserialize(new MemoryStream(body));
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
