/*
 * Drives the one shared tray program that Tray starts on its own UI thread, so the tests share its
 * mode, menu, language and MQTT connection. They publish statuses through a second MQTT client and
 * wait for the icon and check marks to follow, click menu items and expect the commands the
 * program publishes, and build extra contexts under chosen registry values or string files. A test
 * that changes shared state, such as the language or the Turbo item, puts it back before it ends.
 * Because the exit test ends the program for all of them, it has to run last.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using SystrayComponent.Helpers;
using uPLibrary.Networking.M2Mqtt;
using UWP_Refactor.DataService;
using Xunit;

namespace SystrayComponent.Tests
{
    /// <summary>
    /// ExitLast sorts only the test whose name starts with Exit to the end; the others keep no
    /// fixed order, so each test that depends on a mode first sets it with Status.
    /// </summary>
    [TestCaseOrderer(typeof(ExitLast))]
    public class SystrayTests
    {
        /// <summary>
        /// Each access reads the private field again through reflection, so these are always the
        /// shared context's items, never those of a context built by StartWith; Turbo exists even
        /// while it is not in the menu.
        /// </summary>
        static MenuItem Gaming => Tray.Item("gamingModeItem");
        static MenuItem Office => Tray.Item("officeModeItem");
        static MenuItem Turbo => Tray.Item("turboModeItem");

        /// <summary>
        /// Joins the item texts with '|', e.g. "Gaming|Office" for the submenu passed as
        /// menu.MenuItems[1].
        /// </summary>
        static string Texts(Menu menu)
        {
            return string.Join("|", menu.MenuItems.Cast<MenuItem>().Select(item => item.Text));
        }

        static ContextMenu MenuOf(SystrayApplicationContext context)
        {
            return Tray.Get<ContextMenu>(context, "contextMenu");
        }

        /// <summary>A status for a mode from the broker: waits until the icon is set anew and the checks follow.</summary>
        static void Status(string topic, string mode, Func<bool> checks)
        {
            // The icon is taken before publishing so the wait ends only once a new icon object is
            // set; with the checks alone, marks left by an earlier test could pass before the
            // message has been handled.
            var icon = Tray.Icon.Icon;
            Tray.Publish(topic, "{\"OperatingMode\":\"" + mode + "\"}");
            Tray.Until(() => Tray.Icon.Icon != icon && checks());
            // The mode is kept as the raw string from the JSON, e.g. "1", not as a number.
            Assert.Equal(mode, Tray.Get<string>(Tray.Context, "m_OperatingMode"));
        }

        /// <summary>Another program start, with these values under HKLM\SOFTWARE\OEM\GamingCenter2 while it reads them.</summary>
        static SystrayApplicationContext StartWith(Action<RegistryKey> values)
        {
            // Built on the UI thread, as the shared context is. The key is deleted as soon as the
            // constructor returns, so the values count only for what the constructor reads, and
            // deleting SOFTWARE\OEM takes the whole tree with it, including anything that was
            // there before. Writing under HKLM needs administrator rights.
            return Tray.Ui(() =>
            {
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\OEM\GamingCenter2"))
                {
                    values(key);
                }
                try
                {
                    return new SystrayApplicationContext();
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\OEM");
                }
            });
        }

        [Fact]
        public void StartBuildsTheMenuFromEnUs()
        {
            var menu = MenuOf(Tray.Context);
            // At start the Operating Modes submenu has no Turbo item, since Turbo support is not
            // yet known.
            Assert.Equal("Launch|Operating Modes|Exit", Texts(menu));
            Assert.Equal("Gaming|Office", Texts(menu.MenuItems[1]));
            Assert.True(menu.MenuItems[0].DefaultItem);
            Assert.True(Tray.Icon.Visible);
        }

        [Fact]
        public void ConnectionCommandsAreSentAgainWhenTheLinkComesBack()
        {
            // Drops earlier messages, so the Expect calls below can only match what is published
            // after the link comes back.
            Tray.Forget();
            // The broker drops the program's connection because another client takes its id, and
            // the program's retry connects a new client, which must then ask for support and
            // status again.
            Tray.Reconnect();
            Tray.Expect("Customize/SupportControl {\"key\":\"GETSUPPORT\"}");
            // Expect discards everything before a match, so these two lines also require
            // GETSUPPORT to arrive before GETSTATUS.
            Tray.Expect("Fan/Control {\"key\":\"GETSTATUS\"}");
        }

        [Fact]
        public void ModeItemsPublishTheirCommands()
        {
            Tray.Forget();
            Tray.Ui(() => Gaming.PerformClick());
            Tray.Expect("Fan/Control {\"key\":\"OPERATING_GAMING_MODE\"}");
            Tray.Ui(() => Office.PerformClick());
            Tray.Expect("Fan/Control {\"key\":\"OPERATING_OFFICE_MODE\"}");
            Tray.Ui(() => Turbo.PerformClick());
            Tray.Expect("Fan/Control {\"key\":\"OPERATING_TURBO_MODE\"}");
            // Non-ASCII text must reach the broker unescaped in UTF-8, since the expected payload
            // holds the characters themselves.
            MQTTDatsService.Instance.PublishTopic("Fan/Control", new { key = "渦輪" });
            Tray.Expect("Fan/Control {\"key\":\"渦輪\"}");
        }

        [Fact]
        public void FanStatusMovesTheCheckAndTheIcon()
        {
            // "1" checks Gaming and "0" checks Office; the Tray/Status test below expects the same
            // from the other topic.
            Status("Fan/Status", "1", () => Gaming.Checked && !Office.Checked);
            Status("Fan/Status", "0", () => Office.Checked && !Gaming.Checked);
        }

        [Fact]
        public void TrayStatusMovesTheCheckAndTheIcon()
        {
            Status("Tray/Status", "1", () => Gaming.Checked && !Office.Checked);
            Status("Tray/Status", "0", () => Office.Checked && !Gaming.Checked);
        }

        [Fact]
        public void StatusesAreHandledOnTheUiThread()
        {
            // Office is set first so that the later change to Gaming can be seen.
            Status("Fan/Status", "0", () => Office.Checked && !Gaming.Checked);
            // The UI thread is held here for a second while a status arrives; if the program
            // handled it on the MQTT thread, the icon or check marks would change during the wait.
            // Once the UI thread is free, the posted work runs and Gaming is checked.
            var unchangedWhileBusy = Tray.Ui(() =>
            {
                var icon = Tray.Icon.Icon;
                Tray.Publish("Fan/Status", "{\"OperatingMode\":\"1\"}");
                Thread.Sleep(1000);
                return Tray.Icon.Icon == icon && Office.Checked;
            });
            Assert.True(unchangedWhileBusy);
            Tray.Until(() => Gaming.Checked && !Office.Checked);
        }

        [Fact]
        public void TurboIsCheckedOnlyOnceSupportInfoTurnsItOn()
        {
            // Mode "2" clears both Gaming and Office but does not check Turbo while Turbo support
            // is off.
            Status("Fan/Status", "2", () => !Gaming.Checked && !Office.Checked);
            Assert.False(Turbo.Checked);
            Tray.Publish("Customize/SupportInfo", "{\"TurboModeSupport\":1}");
            // The support flag is set asynchronously, so the test waits for it before sending mode
            // "2" again.
            Tray.Until(() => Tray.Get<bool>(Tray.Context, "bTurboModeSupport"));
            Status("Tray/Status", "2", () => Turbo.Checked && !Gaming.Checked && !Office.Checked);
            // The support info also put the item in the menu; the other tests see it as started.
            Tray.Ui(() => Tray.Item("modeMenuItem").MenuItems.Remove(Turbo));
        }

        [Fact]
        public void StatusWithoutOperatingModeChangesNothing()
        {
            Status("Fan/Status", "1", () => Gaming.Checked && !Office.Checked);
            var icon = Tray.Icon.Icon;
            // Neither payload has an OperatingMode; there is no change to wait for, so a fixed
            // sleep gives the program time to handle both messages before the icon object, the
            // checks and the stored mode are compared.
            Tray.Publish("Fan/Status", "{\"FanSpeed\":\"3\"}");
            Tray.Publish("Tray/Status", "{}");
            Thread.Sleep(1000);
            Assert.Same(icon, Tray.Icon.Icon);
            Assert.True(Gaming.Checked && !Office.Checked);
            Assert.Equal("1", Tray.Get<string>(Tray.Context, "m_OperatingMode"));
        }

        [Fact]
        public void LanguagesControlRetitlesTheMenu()
        {
            var menu = MenuOf(Tray.Context);
            Tray.Publish("Languages/Control", "{\"Lang\":\"zh-tw\"}");
            // The Turbo item is retitled too, even though it is not in the menu.
            Tray.Until(() => Texts(menu) == "啟動|操作模式|結束");
            Assert.Equal("遊戲|辦公", Texts(menu.MenuItems[1]));
            Assert.Equal("渦輪", Turbo.Text);
            // Back to en-us, so later tests see the English texts.
            Tray.Publish("Languages/Control", "{\"Lang\":\"en-us\"}");
            Tray.Until(() => Texts(menu) == "Launch|Operating Modes|Exit");
        }

        [Fact]
        public void RegistryValuesShapeTheMenu()
        {
            // IsProjectIdCommercial alone changes the launch text and the mode names to
            // "Balance|20dB".
            var commercial = MenuOf(StartWith(key => key.CreateSubKey("ItemSupport").SetValue("IsProjectIdCommercial", 1)));
            Assert.Equal("Launch Control Center|Operating Modes|Exit", Texts(commercial));
            Assert.Equal("Balance|20dB", Texts(commercial.MenuItems[1]));

            // CustomizeTarget 11, the zh-tw language and Turbo support together give three mode
            // items in Chinese.
            var solrelor = MenuOf(StartWith(key =>
            {
                key.SetValue("CustomizeTarget", 11);
                key.SetValue("Language", "zh-tw");
                var support = key.CreateSubKey("ItemSupport");
                support.SetValue("IsProjectIdCommercial", 1);
                support.SetValue("TurboModeSupport", 1);
            }));
            Assert.Equal("啟動控制中心|操作模式|結束", Texts(solrelor));
            Assert.Equal("基本|靜音|渦輪", Texts(solrelor.MenuItems[1]));
        }

        [Fact]
        public void StringsJsonOverridesOnlyItsKeys()
        {
            // Strings_Json sits in the parent of the startup folder; a file with two keys replaces
            // only those two texts, while the rest stay en-us. The texts are waited for, not
            // checked at once, and the folder is deleted in finally so that later contexts use the
            // built-in strings.
            string folder = Path.Combine(Directory.GetParent(Application.StartupPath).FullName, "Strings_Json");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "en-us.json"), "{\"strTrayGamingMode\":\"Play\",\"strTrayExit\":\"Quit\"}");
            try
            {
                var menu = MenuOf(Tray.Ui(() => new SystrayApplicationContext()));
                Tray.Until(() => Texts(menu) == "Launch|Operating Modes|Quit");
                Assert.Equal("Play|Office", Texts(menu.MenuItems[1]));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LanguageThatLeavesItsFolderIsRefused()
        {
            string resources = Application.StartupPath + @"\Resources_String";
            string json = Directory.GetParent(Application.StartupPath).FullName + @"\Strings_Json";
            foreach (string folder in new[] { resources, json })
            {
                // Called statically through reflection. A file in the folder passes; a path that
                // climbs out with .. fails, and so does a sibling folder whose name only begins
                // with the folder's name (folder + "X"), which a plain string prefix test would
                // accept.
                Assert.True((bool)Tray.Call(typeof(SystrayApplicationContext), "IsPathInsideFolder", folder, folder + @"\zh-tw.json"));
                Assert.False((bool)Tray.Call(typeof(SystrayApplicationContext), "IsPathInsideFolder", folder, folder + @"\..\x.json"));
                Assert.False((bool)Tray.Call(typeof(SystrayApplicationContext), "IsPathInsideFolder", folder, folder + @"X\zh-tw.json"));
            }
        }

        [Fact]
        public void DisplayChangeRedrawsTheIconForTheLastMode()
        {
            Status("Tray/Status", "1", () => Gaming.Checked);
            var icon = Tray.Icon.Icon;
            // The private display-change handler is called directly on the UI thread; it must set
            // a new icon object while keeping the stored mode.
            Tray.Ui(() => Tray.Call(Tray.Context, "SystemEvents_DisplaySettingsChanged", null, EventArgs.Empty));
            Assert.NotSame(icon, Tray.Icon.Icon);
            Assert.Equal("1", Tray.Get<string>(Tray.Context, "m_OperatingMode"));
        }

        [Fact]
        public void LaunchItemAndDoubleClickLaunchTheMainApp()
        {
            // Both the Launch item and a double-click on the icon (OnDoubleClick, called through
            // reflection) must produce the package host stub's launch line.
            Assert.Contains("the main app is launched", Tray.Output(() => Tray.Item("openMenuItem").PerformClick()));
            Assert.Contains("the main app is launched", Tray.Output(() => Tray.Call(Tray.Icon, "OnDoubleClick", EventArgs.Empty)));
        }

        [Fact]
        public async Task LogsAppendDatedLinesAndReadValuesBack()
        {
            // Logs are written as <key>.json under the user profile's Logs folder; the files are
            // deleted first so that one save leaves exactly one line.
            string logs = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Logs/";
            File.Delete(logs + "SystrayTests.json");
            File.Delete(logs + "NavigationSwitch.json");
            await StorageExtensions.SaveAsync("SystrayTests", 5);
            // A line has the form "yyyy-MM-dd HH:mm:ss - value", followed by a newline.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d - 5 \r?\n$", File.ReadAllText(logs + "SystrayTests.json"));

            // The last value saved is read back on thread-pool threads, several times, since a read
            // may happen to stay on one thread; a missing NavigationSwitch is saved as true, and read
            // back so.
            await StorageExtensions.SaveAsync("SystrayTests", 7);
            for (int read = 0; read < 5; read++)
            {
                Assert.Equal(7, await Task.Run(() => StorageExtensions.ReadAsync<int>("SystrayTests")));
            }
            Assert.True(await Task.Run(() => StorageExtensions.ReadAsync<bool>("NavigationSwitch")));
            Assert.True(await Task.Run(() => StorageExtensions.ReadAsync<bool>("NavigationSwitch")));
            Assert.True(File.Exists(logs + "NavigationSwitch.json"));
        }

        [Fact]
        public void ExitDisconnectsTellsTheMainAppAndEndsTheProgram()
        {
            // The service and client are captured before exit, because afterwards the UI thread
            // and the connection are gone.
            var service = MQTTDatsService.Instance;
            var client = Tray.Reconnect();
            var icon = Tray.Icon;
            // Exit sends an "exit" key to SystrayExtensionService, which the stub writes as a
            // console line.
            Assert.Contains("SystrayExtensionService got exit = ", Tray.Output(() => Tray.Item("exitMenuItem").PerformClick()));
            // After exit the client is disconnected, the DataChange event has no handlers, the
            // icon is hidden, and Application.Run returns, ending the UI thread within five
            // seconds.
            Assert.False(client.IsConnected);
            Assert.Null(Tray.Get<object>(service, "DataChange"));
            Assert.False(icon.Visible);
            Assert.True(Tray.UiThread.Join(5000));
            // The retry loop ends with the service: no client connects after its five seconds.
            Thread.Sleep(6000);
            Assert.Null(Tray.Get<MqttClient>(service, "client"));
        }
    }
}
