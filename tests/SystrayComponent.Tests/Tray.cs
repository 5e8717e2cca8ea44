using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using uPLibrary.Networking.M2Mqtt;
using UWP_Refactor.DataService;
using Xunit.Sdk;
using Xunit.v3;

namespace SystrayComponent.Tests
{
    /// <summary>
    /// The program as Main joins it: one SystrayApplicationContext run by Application.Run on its own
    /// UI thread, with the one MQTTDatsService, and a second MQTT client that publishes and listens.
    /// </summary>
    static class Tray
    {
        public static readonly Thread UiThread;
        public static SystrayApplicationContext Context;
        static SynchronizationContext ui;
        static readonly MqttClient broker = new MqttClient("localhost", 13688, false, null, null, MqttSslProtocols.None);
        static readonly BlockingCollection<string> received = new BlockingCollection<string>();

        // The static constructor blocks other threads that touch these fields, so the threads it
        // waits for use locals.
        static Tray()
        {
            var messages = received;
            broker.MqttMsgPublishReceived += (sender, e) => messages.Add(e.Topic + " " + Encoding.UTF8.GetString(e.Message));
            broker.Connect("SystrayTests", null, null, true, 60);
            broker.Subscribe(new[] { "Fan/Control", "Customize/SupportControl" }, new byte[] { 0, 0 });
            var ready = new ManualResetEventSlim();
            SystrayApplicationContext context = null;
            SynchronizationContext sync = null;
            UiThread = new Thread(() =>
            {
                context = new SystrayApplicationContext();
                sync = SynchronizationContext.Current;
                ready.Set();
                Application.Run(context);
            });
            UiThread.SetApartmentState(ApartmentState.STA);
            UiThread.IsBackground = true;
            UiThread.Start();
            ready.Wait();
            Context = context;
            ui = sync;
        }

        public static T Ui<T>(Func<T> action)
        {
            T result = default(T);
            ui.Send(_ => result = action(), null);
            return result;
        }

        public static void Ui(Action action)
        {
            ui.Send(_ => action(), null);
        }

        /// <summary>What the program writes to the console, here the package host stand-in's lines, while the action runs on the UI thread.</summary>
        public static string Output(Action action)
        {
            var writer = new StringWriter();
            var console = Console.Out;
            Console.SetOut(writer);
            try { Ui(action); }
            finally { Console.SetOut(console); }
            return writer.ToString();
        }

        public static NotifyIcon Icon
        {
            get { return Get<NotifyIcon>(Context, "notifyIcon"); }
        }

        public static void Publish(string topic, string json)
        {
            broker.Publish(topic, Encoding.UTF8.GetBytes(json), 0, false);
        }

        /// <summary>Drops what the program has published so far.</summary>
        public static void Forget()
        {
            while (received.TryTake(out string _)) { }
        }

        /// <summary>Waits for the program to publish this topic and payload; earlier messages are dropped.</summary>
        public static void Expect(string topicAndPayload)
        {
            while (received.TryTake(out string message, 10000))
            {
                if (message == topicAndPayload) return;
            }
            throw new TimeoutException("Not published: " + topicAndPayload);
        }

        /// <summary>
        /// A client with the program's id takes its connection over, as a broker restart drops it;
        /// waits until the program's retry has connected a new client, and gives that client.
        /// </summary>
        public static MqttClient Reconnect()
        {
            var service = MQTTDatsService.Instance;
            var dropped = Get<MqttClient>(service, "client");
            new MqttClient("localhost", 13688, false, null, null, MqttSslProtocols.None).Connect("UWPClient_10", null, null, true, 60);
            MqttClient client = dropped;
            Until(() => (client = Get<MqttClient>(service, "client")) != dropped && client.IsConnected && service.Connected);
            return client;
        }

        public static void Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            if (!condition()) throw new TimeoutException("Condition not met");
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static MenuItem Item(string field)
        {
            return Get<MenuItem>(Context, field);
        }

        public static object Call(object target, string method, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(target is Type ? null : target, args);
        }
    }

    /// <summary>Exit ends the shared program, so its test runs last.</summary>
    public class ExitLast : ITestCaseOrderer
    {
        public IReadOnlyCollection<TTestCase> OrderTestCases<TTestCase>(IReadOnlyCollection<TTestCase> testCases) where TTestCase : notnull, ITestCase
        {
            return testCases.OrderBy(test => test.TestMethodName.StartsWith("Exit")).ToList();
        }
    }
}
