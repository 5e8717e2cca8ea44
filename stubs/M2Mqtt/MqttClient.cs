// Stand-in for the M2Mqtt library, which the package registry here does not serve: a small MQTT 3.1.1
// client over TCP with only the members that MQTTDatsService calls. It subscribes, receives, publishes
// at QoS 0 and with the QoS 2 exchange, and sends PINGREQ within the keep-alive period.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// Only None here, unlike M2Mqtt, whose MqttSslProtocols also names SSL and TLS versions.
    /// </summary>
    public enum MqttSslProtocols { None }

    public class MqttClient
    {
        private readonly string host;
        private readonly int port;
        private readonly object writeLock = new object();
        private TcpClient tcp;
        private NetworkStream stream;
        private Timer pinger;
        private int lastMessageId;

        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;
        public event EventHandler<MqttMsgPublishedEventArgs> MqttMsgPublished;
        public event EventHandler<MqttMsgSubscribedEventArgs> MqttMsgSubscribed;
        public event EventHandler<MqttMsgUnsubscribedEventArgs> MqttMsgUnsubscribed;
        public event EventHandler ConnectionClosed;

        public bool IsConnected { get; private set; }

        /// <summary>Plain TCP only: the certificates and SSL protocol are not used.</summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert, MqttSslProtocols sslProtocol)
        {
            host = brokerHostName;
            port = brokerPort;
        }

        /// <summary>Throws when the broker can't be reached or refuses the connection.</summary>
        public void Connect(string clientId, string username, string password, bool cleanSession, ushort keepAlivePeriod)
        {
            // M2Mqtt's Connect returns the CONNACK return code as a byte and does not throw on a
            // refusal; this stub returns nothing and throws instead.
            tcp = new TcpClient(host, port);
            stream = tcp.GetStream();
            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            body.WriteByte((byte)((username != null ? 0x80 : 0) | (password != null ? 0x40 : 0) | (cleanSession ? 0x02 : 0)));
            WriteId(body, keepAlivePeriod);
            WriteString(body, clientId);
            if (username != null) WriteString(body, username);
            if (password != null) WriteString(body, password);
            Send(0x10, body);

            int type = ReadPacket(out byte[] ack);
            if (type >> 4 != 2 || ack[1] != 0)
            {
                tcp.Close();
                throw new IOException("The MQTT broker refused the connection, return code " + ack[1]);
            }
            IsConnected = true;
            // PINGREQ at half the keep-alive, so the broker never waits the whole period.
            pinger = new Timer(_ => { try { Send(0xC0, null); } catch (Exception) { Close(); } }, null, keepAlivePeriod * 500, keepAlivePeriod * 500);
            new Thread(Receive) { IsBackground = true }.Start();
        }

        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            ushort id = NextId();
            var body = new MemoryStream();
            WriteId(body, id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            Send(0x82, body);
            return id;
        }

        /// <summary>MqttMsgPublished follows on PUBACK (QoS 1) or PUBCOMP (QoS 2).</summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            ushort id = qosLevel > 0 ? NextId() : (ushort)0;
            var body = new MemoryStream();
            WriteString(body, topic);
            if (qosLevel > 0) WriteId(body, id);
            body.Write(message, 0, message.Length);
            Send(0x30 | qosLevel << 1 | (retain ? 1 : 0), body);
            return id;
        }

        public void Disconnect()
        {
            try { Send(0xE0, null); } catch (Exception) { }
            Close();
        }

        private void Receive()
        {
            try
            {
                while (true)
                {
                    int type = ReadPacket(out byte[] body);
                    switch (type >> 4)
                    {
                        // An incoming message at QoS 1 or 2 is raised here but never acknowledged,
                        // unlike M2Mqtt, which answers with PUBACK or PUBREC.
                        case 3: // PUBLISH: topic, then a message id above QoS 0, then the message
                            int topicLength = body[0] << 8 | body[1];
                            int start = 2 + topicLength + ((type & 0x06) != 0 ? 2 : 0);
                            byte[] message = new byte[body.Length - start];
                            Array.Copy(body, start, message, 0, message.Length);
                            // These event args carry only the topic and the message; M2Mqtt's also
                            // carry the QoS level, retain and duplicate flags.
                            MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(Encoding.UTF8.GetString(body, 2, topicLength), message));
                            break;
                        case 4: // PUBACK
                        case 7: // PUBCOMP
                            MqttMsgPublished?.Invoke(this, new MqttMsgPublishedEventArgs(ReadId(body)));
                            break;
                        case 5: // PUBREC: release the message with the same id
                            Send(0x62, new MemoryStream(body));
                            break;
                        case 9: // SUBACK
                            MqttMsgSubscribed?.Invoke(this, new MqttMsgSubscribedEventArgs(ReadId(body)));
                            break;
                        case 11: // UNSUBACK
                            MqttMsgUnsubscribed?.Invoke(this, new MqttMsgUnsubscribedEventArgs(ReadId(body)));
                            break;
                    }
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        private void Close()
        {
            lock (writeLock)
            {
                if (!IsConnected) return;
                IsConnected = false;
            }
            pinger.Dispose();
            tcp.Close();
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        private ushort NextId()
        {
            return (ushort)(Interlocked.Increment(ref lastMessageId) % 65535 + 1);
        }

        private void Send(int header, MemoryStream body)
        {
            byte[] payload = body?.ToArray() ?? new byte[0];
            var packet = new MemoryStream();
            packet.WriteByte((byte)header);
            int length = payload.Length;
            do
            {
                int digit = length % 128;
                length /= 128;
                packet.WriteByte((byte)(length > 0 ? digit | 0x80 : digit));
            } while (length > 0);
            packet.Write(payload, 0, payload.Length);
            lock (writeLock)
            {
                stream.Write(packet.ToArray(), 0, (int)packet.Length);
            }
        }

        private int ReadPacket(out byte[] body)
        {
            int type = ReadByte();
            int length = 0, shift = 0, digit;
            do
            {
                digit = ReadByte();
                length |= (digit & 0x7F) << shift;
                shift += 7;
            } while ((digit & 0x80) != 0);
            body = new byte[length];
            for (int read = 0; read < length; )
            {
                int count = stream.Read(body, read, length - read);
                if (count <= 0) throw new EndOfStreamException();
                read += count;
            }
            return type;
        }

        private int ReadByte()
        {
            int value = stream.ReadByte();
            if (value < 0) throw new EndOfStreamException();
            return value;
        }

        private static ushort ReadId(byte[] body)
        {
            return (ushort)(body[0] << 8 | body[1]);
        }

        private static void WriteId(MemoryStream body, ushort id)
        {
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
        }

        private static void WriteString(MemoryStream body, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WriteId(body, (ushort)bytes.Length);
            body.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public abstract class MqttMsgBase
    {
        /// <summary>
        /// No QoS 1 constant here, unlike M2Mqtt's MqttMsgBase, which also has
        /// QOS_LEVEL_AT_LEAST_ONCE.
        /// </summary>
        public const byte QOS_LEVEL_AT_MOST_ONCE = 0;
        public const byte QOS_LEVEL_EXACTLY_ONCE = 2;
    }

    public class MqttMsgPublishEventArgs : EventArgs
    {
        public MqttMsgPublishEventArgs(string topic, byte[] message) { Topic = topic; Message = message; }
        public string Topic { get; }
        public byte[] Message { get; }
    }

    public class MqttMsgPublishedEventArgs : EventArgs
    {
        public MqttMsgPublishedEventArgs(ushort messageId) { MessageId = messageId; }
        public ushort MessageId { get; }
    }

    public class MqttMsgSubscribedEventArgs : EventArgs
    {
        public MqttMsgSubscribedEventArgs(ushort messageId) { MessageId = messageId; }
        public ushort MessageId { get; }
    }

    public class MqttMsgUnsubscribedEventArgs : EventArgs
    {
        public MqttMsgUnsubscribedEventArgs(ushort messageId) { MessageId = messageId; }
        public ushort MessageId { get; }
    }
}
