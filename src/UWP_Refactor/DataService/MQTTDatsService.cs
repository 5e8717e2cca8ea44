/*
 * A single process-wide MQTT client that connects to a broker on localhost port 13688, subscribes
 * to a fixed topic list and raises each incoming JSON message as a DataChange event. ConnectTask
 * makes a first connection attempt and then starts a loop that retries every five seconds while
 * disconnected. Both the first attempt and the retries go through ClientConnection, which builds a
 * new MqttClient each time. Changes in the connection are reported through ClientConnectionEvent
 * on connect, on subscribe acknowledgement, on close and on failure. Outgoing data is serialized
 * to JSON and published with exactly-once QoS. Dispose cancels the retry loop, disconnects and
 * drops all event subscribers.
 */
using SystrayComponent.Models;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using UWP_Refactor.Helpers;

using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

using Windows.Storage;

namespace UWP_Refactor.DataService {
    internal class MQTTDatsService : IDisposable {
        #region Private Variables

        /// <summary>
        /// 拒絕重複搶占資源
        /// </summary>
        private bool _CommadStatus = true;

        /// <summary>
        /// Taken per command in SendNumbersTopicToServer, so commands sent from concurrent calls
        /// queue on it instead of interleaving their waits.
        /// </summary>
        private object _CommandLock = new object();

        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// Instance 建立Singleton模式 ，只允許存在一個實體
        /// </summary>
        public static MQTTDatsService Instance { get { return service; } }

        #endregion Public Properties

        #region Public Variables

        /// <summary>
        /// Maps each subscribed topic to its QoS byte; ClientConnection passes the keys and values
        /// as parallel arrays to Subscribe.
        /// </summary>
        private Dictionary<string, byte> TopicList = new Dictionary<string, byte>();

        /// <summary>
        /// topic is the MQTT topic string; data is the deserialized JSON payload, or null when the
        /// payload did not parse.
        /// </summary>
        public delegate void MQTTDatsServiceDataHandler(object topic, object data);

        public delegate void ClientConnectionHandler(bool connection);

        /// <summary>
        /// Set true after connect and on subscribe acknowledgement, and false on close or on a
        /// failed attempt.
        /// </summary>
        public bool Connected;

        // 建立Services
        public event MQTTDatsServiceDataHandler DataChange;

        public event ClientConnectionHandler ClientConnectionEvent;

        /// <summary>
        /// Replaced by a new instance on every ClientConnection call, and set to null by Dispose.
        /// </summary>
        private MqttClient client;

        /// <summary>
        /// Filled in by ClientConnection, so GetClientId returns null until the first attempt.
        /// </summary>
        private string clientId;
        private string username;
        private string password;

        /// <summary>
        /// 建構子
        /// </summary>
        private MQTTDatsService() {
            // Runs once, from the static field initializer of service.
            InitlizeTopics();
        }

        /// <summary>
        /// Each call starts another polling loop on the same token; one Dispose cancels them all.
        /// </summary>
        public void ConnectTask() {
            try {
                ClientConnection();
            }
            catch {
            }

            // CheckConnection is async void, so this Task completes at the loop's first await
            // while the loop itself keeps running until cts is cancelled.
            checkConnectTask = new Task(CheckConnection, cts.Token);
            checkConnectTask.Start();
        }

        private void DesktopService_DataChange(object topic, object data) {
            DataChange?.Invoke(topic, data);
        }

        /// <summary>
        /// 取得連線ID
        /// </summary>
        /// <returns></returns>
        public string GetClientId() {
            return clientId;
        }

        /// <summary>
        /// 生成Topic名單
        /// </summary>
        /// <returns></returns>
        private void InitlizeTopics() {
            var qosLevel = MqttMsgBase.QOS_LEVEL_AT_MOST_ONCE;

            // Add throws ArgumentException on a duplicate key, so each topic may be listed only
            // once.
            TopicList.Add("Fan/Status", qosLevel);
            TopicList.Add("Languages/Info", qosLevel);
            TopicList.Add("Tray/Status", qosLevel);
            TopicList.Add("Customize/SupportInfo", qosLevel);
            TopicList.Add("Languages/Control", qosLevel);
        }

        /// <summary>
        /// Case-sensitive substring match; for example, "Status" returns Fan/Status and
        /// Tray/Status.
        /// </summary>
        public List<string> GetMQTT_Topics(string viewName) {
            return this.TopicList.Keys.Where(n => n.Contains(viewName)).ToList();
        }


        /// <summary>
        /// Contains no await, so it runs synchronously on the caller's thread, and any exception
        /// ends in the catch below.
        /// </summary>
        private async void ClientConnection() {
            try {
                // Fixed at 10, so clientId becomes "UWPClient_10" and username becomes
                // "UWPClient_User_10".
                int pocessCount = 10;

                String brokerHostName = "localhost";
                Int32 brokerPort = 13688;

                clientId = $"UWPClient_{pocessCount}";
                username = $"UWPClient_User_{pocessCount}";
                password = $"MQTT_PASSWORD_PLACEHOLDER_{pocessCount}";

                string[] topic = TopicList.Keys.ToArray();
                byte[] qosLevels = TopicList.Values.ToArray();

                // The third argument false and MqttSslProtocols.None give a plain TCP connection
                // without TLS.
                client = new MqttClient(brokerHostName, brokerPort, false, null, null, MqttSslProtocols.None);

                if (client != null) {
                    client.MqttMsgPublishReceived += Client_MqttMsgPublishReceived;
                    client.MqttMsgPublished += Client_MqttMsgPublished;
                    client.ConnectionClosed += Client_ConnectionClosed;
                    client.MqttMsgSubscribed += Client_MqttMsgSubscribed;
                    client.MqttMsgUnsubscribed += Client_MqttMsgUnsubscribed;

                    if (!client.IsConnected) {
                        // cleanSession false asks the broker to keep this client id's session
                        // across reconnects; the keep-alive period is 1 second.
                        client.Connect(clientId, username, password, false, 1);
                        client.Subscribe(topic, qosLevels);

                        // Set before the subscribe acknowledgement arrives, and
                        // Client_MqttMsgSubscribed raises the event again, so subscribers can see
                        // true twice for one connect.
                        Connected = true;

                        ClientConnectionEvent?.Invoke(Connected);
                    }
                }
            }
            catch (Exception) {
                // Reached when either Connect or Subscribe throws; CheckConnection tries again on
                // its next tick.
                Connected = false;
                ClientConnectionEvent?.Invoke(Connected);
                Console.WriteLine("Connect Fail !");
                Debug.WriteLine($" Reconnection to Server ....");
            }
        }

        /// <summary>
        /// Ends once Dispose cancels the token, also during its five-second wait.
        /// </summary>
        private async void CheckConnection() {
            while (!cts.IsCancellationRequested) {
                try {
                    await Task.Delay(TimeSpan.FromSeconds(5), cts.Token);

                    // A live connection is left alone, so at most one attempt is made every five
                    // seconds.
                    if (client == null || !client.IsConnected) {
                        ClientConnection();
                    }
                }
                catch (Exception) {
                }
            }
        }

        private static void Client_MqttMsgPublished(object sender, MqttMsgPublishedEventArgs e) {
            Console.WriteLine("Published " + e.MessageId);
        }

        private void Client_MqttMsgSubscribed(object sender, MqttMsgSubscribedEventArgs e) {
            Connected = true;
            ClientConnectionEvent?.Invoke(Connected);
            Console.WriteLine("SubScribed " + e.MessageId);
        }

        private void Client_MqttMsgUnsubscribed(object sender, MqttMsgUnsubscribedEventArgs e) {
            Console.WriteLine("UnSubScribed " + e.MessageId);
        }

        /// <summary>
        /// After a close, the next CheckConnection tick within five seconds builds a new client.
        /// </summary>
        private void Client_ConnectionClosed(object sender, EventArgs e) {
            Debug.WriteLine("--------------------------------Client_ConnectionClosed");
            Connected = false;
            ClientConnectionEvent?.Invoke(Connected);
            Console.WriteLine("Connecttion Closed !");
        }

        /// <summary>
        /// A payload that is not valid JSON makes ToObjectAsync return null, and subscribers still
        /// get the topic with null data.
        /// </summary>
        private async void Client_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e) {
            string message = Encoding.UTF8.GetString(e.Message);
            dynamic data = await Helpers.Json.ToObjectAsync<dynamic>(message);

            if (DataChange != null) {
                DataChange(e.Topic, data);
            }
        }

        /// <summary>
        /// If the client is null or not connected, the message is dropped without notice.
        /// </summary>
        internal async void PublishTopic(string topic, object data, bool retain = false) {
            // A null result from StringifyAsync makes GetBytes throw, and the catch around Publish
            // logs that.
            string msg = await Helpers.Json.StringifyAsync(data);

            if (client != null && client.IsConnected) {
                var task = Task.Run(() => {
                    try {
                        // UTF-8, as on receive.
                        client.Publish(topic, Encoding.UTF8.GetBytes(msg), MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, retain);
                    }
                    catch (Exception ex) {
                        Debug.WriteLine("Publish Error" + ex);
                    }
                });

                var desktopExtension = Task.Run(() => {
                    try {
                    }
                    catch (Exception ex) {
                        Debug.WriteLine("desktopExtension Error" + ex);
                    }
                });
            }
        }

        public void Disconnect() {
            // Needs a client, so it throws if ConnectTask has never run or Dispose has already
            // run.
            client.Disconnect();
        }

        public void Dispose() {
            // Cancelled first, so the polling loop cannot reconnect after the disconnect below;
            // cts is never reset, so the singleton does not poll again.
            cts.Cancel();
            if (client != null && client.IsConnected) {
                client.Disconnect();
            }
            client = null;
            service.DataChange = null;
            service.ClientConnectionEvent = null;
        }

        /// <summary>
        /// Created by the type initializer, which the runtime runs once, giving one instance per
        /// process.
        /// </summary>
        private static readonly MQTTDatsService service = new MQTTDatsService();

        private CancellationTokenSource cts = new CancellationTokenSource();

        // Create a new task and pass in the Action and CancellationToken.
        private Task checkConnectTask;

        public async void SendNumbersTopicToServer(List<Command> cmdList) {
            foreach (var item in cmdList) {
                // If the lock is not free within 800 ms, that command is skipped without notice.
                if (Monitor.TryEnter(_CommandLock, 800)) {
                    try {
                        while (true) {
                            // Polls every 300 ms until _CommadStatus is true before publishing.
                            if (_CommadStatus) {
                                break;
                            }
                            await Task.Delay(TimeSpan.FromMilliseconds(300));
                        }
                        // Not awaited, so the lock is released before serialization and publish
                        // finish, and publishes of successive commands may complete in any order.
                        this.PublishTopic(item.key, item.value);
                    }
                    finally {
                        Monitor.Exit(_CommandLock);
                    }
                }
            }
        }
    }

    #endregion Public Functions
}
