/*
 * Shows a notification-area icon whose menu launches the packaged app, switches the fan operating
 * mode and exits, and keeps the icon and menu checks in step with status messages from
 * MQTTDatsService. The constructor first reads the customization id, language and support flags
 * from the registry. It then fills the MainModel strings from a .resx file and a JSON file, builds
 * the menu from them, subscribes to service and display events and starts the connection. Mode
 * clicks only publish Fan/Control commands; the icon and checks change when a Fan/Status or
 * Tray/Status message arrives and sets m_OperatingMode, which the display-change handler also
 * reads. Exit tears down the service and sends an exit message to the packaged app through an app
 * service connection that is opened on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using UWP_Refactor.DataService;
using UWP_Refactor.Helpers;
using Windows.ApplicationModel;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Core;
using Windows.Foundation.Collections;
using SystrayComponent.Models;
using Microsoft.Win32;
using System.Reflection;
using UWP_Refactor.MyControls.Setting;
using SystrayComponent.Helpers;
using System.Diagnostics;

namespace SystrayComponent
{
    partial class SystrayApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Created on first use by SendToUWP and reset to null when the app service closes, so the
        /// next send opens a fresh connection.
        /// </summary>
        AppServiceConnection connection = null;
        /// <summary>
        /// Set to null by Exit; the handlers that change the icon check for null before touching
        /// it.
        /// </summary>
        NotifyIcon notifyIcon = null;

        private Form1 configWindow = new Form1();
        /// <summary>
        /// Shared singleton. Exit disposes it and clears this field, which the null-conditional
        /// calls in the mode handlers and Exit's own guard rely on.
        /// </summary>
        private MQTTDatsService service = MQTTDatsService.Instance;
        private MainModel mainModel = MainModel.CreateInstance;

        /// <summary>
        /// STD unless the registry's CustomizeTarget value says otherwise. It picks the icon family
        /// in GetTrayIcon and, for SOLRELOR, the commercial mode labels.
        /// </summary>
        CustomizeNumber m_customid = CustomizeNumber.STD;
        /// <summary>
        /// Culture name used to pick both the &lt;lang&gt;.resx and the &lt;lang&gt;.json string
        /// files. It is replaced from the registry at startup and by Languages/Control messages.
        /// </summary>
        string m_sLang = "en-us";
        /// <summary>
        /// Replaced whole by each Fan/Status message. Before the first one arrives, its
        /// OperatingMode gives the starting icon in InitSystray.
        /// </summary>
        MyRamFan1p5 MyRamFan1p5 = new MyRamFan1p5(); 
        /// <summary>
        /// Turned on by the registry or by a Customize/SupportInfo message; no code here turns it
        /// off. It decides whether turboModeItem is in the menu and whether UpdateItemStatus
        /// touches it.
        /// </summary>
        private bool bTurboModeSupport = false;
        /// <summary>
        /// Read once from the registry. When set, the menu shows the control-center launch label
        /// and balance/20dB (or basic/silent) labels instead of the gaming/office ones.
        /// </summary>
        private bool bIsProjectIdCommercial = false;

        ContextMenu contextMenu;
        MenuItem openMenuItem;
        MenuItem modeMenuItem;
        MenuItem gamingModeItem;
        MenuItem officeModeItem;
        /// <summary>
        /// Created even when turbo is unsupported, so SupportInfo can add it later and
        /// LoadJsonLanguage can already set its text.
        /// </summary>
        MenuItem turboModeItem;
        MenuItem exitMenuItem;

        /// <summary>
        /// Last known mode string from either status topic. It starts at "0", so a display change
        /// before any status message shows the office icon.
        /// </summary>
        private string m_OperatingMode = "0";

        /// <summary>
        /// Keys looked up in the JSON language file. A key not in this list is never read, and each
        /// entry needs a matching branch in LoadJsonLanguage to have any effect.
        /// </summary>
        List<string> LanguageKey = new List<string> {
            "strTrayLaunch",
            "strTrayLaunchControlCenter",
            "strTrayOperatingModes",
            "strTrayGamingMode",
            "strTrayOfficeMode",
            "strTrayBalanceMode",
            "strTray20dbMode",
            "strTrayBasicMode",
            "strTraySilentMode",
            "strTrayTurboMode",
            "strTrayExit"
        };

        /// <summary>
        /// Order matters here. LoadRegistry sets the id, language and support flags, and the
        /// resource load fills MainModel, before InitSystray reads all of them to build the menu.
        /// The handlers are attached before ConnectTask, so a connection event raised once it
        /// connects finds them in place.
        /// </summary>
        public SystrayApplicationContext()
        {
            StorageExtensions.WriteLog("SystrayComponent", "SystrayApplicationContext start");

            // Loading registry, translation files
            LoadRegistry();
            // Both loads use the language just read from the registry. The .resx pass assigns
            // every MainModel tray string, and the JSON pass then overrides single keys.
            LoadResourceLanguage(m_sLang);
            LoadJsonLanguage(m_sLang);
            InitSystray();

            // Event listen. The service raises DataChange on thread-pool threads, and the handler
            // changes the icon and the menu, so each event is posted to this UI thread's context
            // (set up once configWindow is created).
            var uiContext = System.Threading.SynchronizationContext.Current;
            service.DataChange += (topic, data) => uiContext.Post(_ => Service_DataChange(topic, data), null);
            // Not posted to the UI context; its handler only sends commands and touches no
            // controls.
            service.ClientConnectionEvent += Service_ClientConnectionEvent;
            // HDMI change event
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            // Atempt to connect client
            try
            {
                // A failure thrown from the connect call is logged, and the tray icon stays up
                // without a connection.
                service.ConnectTask();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
        }
        
        /// <summary>
        /// HDMI status change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // HDMI connected or disconnected the tray icon will be black.
            // Therefore need to get mode icon and set it
            if (notifyIcon != null)
            {
                System.Threading.Thread.Sleep(1000);
                // Uses m_OperatingMode rather than MyRamFan1p5.OperatingMode, because Tray/Status
                // messages update only the former, so it holds the latest mode from either topic.
                notifyIcon.Icon = GetTrayIcon(m_OperatingMode);
                Debug.WriteLine("SystemEvents_DisplaySettingsChanged m_OperatingMode: " + m_OperatingMode);
            }
            
        }
        /// <summary>
        /// Setup systray UI
        /// </summary>
        private void InitSystray()
        {
            // Setup systray UI
            contextMenu = new ContextMenu();
            // Labels come from MainModel, so the language strings must already be loaded.
            // LoadJsonLanguage later rewrites these same texts using the same choice of fields.
            modeMenuItem = new MenuItem(mainModel.strTrayOperatingModes);
            // Commercial builds relabel the two mode items, but the items keep the GamingMode and
            // OfficeMode handlers. For example, a SOLRELOR "basic" click still publishes
            // OPERATING_GAMING_MODE.
            if (bIsProjectIdCommercial)
            {
                openMenuItem = new MenuItem(mainModel.strTrayLaunchControlCenter, OpenApp);
                if (m_customid == CustomizeNumber.SOLRELOR)
                {
                    gamingModeItem = new MenuItem(mainModel.strTrayBasicMode, GamingMode);
                    officeModeItem = new MenuItem(mainModel.strTraySilentMode, OfficeMode);
                }
                else
                {
                    gamingModeItem = new MenuItem(mainModel.strTrayBalanceMode, GamingMode);
                    officeModeItem = new MenuItem(mainModel.strTray20dbMode, OfficeMode);
                }
            }
            else
            {
                openMenuItem = new MenuItem(mainModel.strTrayLaunch, OpenApp);
                gamingModeItem = new MenuItem(mainModel.strTrayGamingMode, GamingMode);
                officeModeItem = new MenuItem(mainModel.strTrayOfficeMode, OfficeMode);
            }
            
            // Always built, whether or not turbo is supported, so later code can add it to the
            // submenu and retitle it.
            turboModeItem = new MenuItem(mainModel.strTrayTurboMode, TurboMode);
            exitMenuItem = new MenuItem(mainModel.strTrayExit, Exit);

            // Shows the launch entry in bold, matching the icon's double-click, which also calls
            // OpenApp.
            openMenuItem.DefaultItem = true;

            contextMenu.MenuItems.Add(openMenuItem);
            contextMenu.MenuItems.Add(modeMenuItem);
            modeMenuItem.MenuItems.Add(gamingModeItem);
            modeMenuItem.MenuItems.Add(officeModeItem);
            // Turbo goes last in the modes submenu. If support is first reported later through
            // Customize/SupportInfo, the item is appended then, which puts it in the same place.
            if (bTurboModeSupport)
            {
                modeMenuItem.MenuItems.Add(turboModeItem);
            }
            contextMenu.MenuItems.Add(exitMenuItem);

            notifyIcon = new NotifyIcon();
            notifyIcon.DoubleClick += OpenApp;
            // No checkmarks are set here; they first appear when UpdateItemStatus runs for a
            // status message.
            notifyIcon.Icon = GetTrayIcon(MyRamFan1p5.OperatingMode);
            notifyIcon.ContextMenu = contextMenu;
            notifyIcon.Visible = true;
        }
        /// <summary>
        /// Client connection event from MQTT service, requests support info and fan status once connected
        /// </summary>
        /// <param name="connection"></param>
        private void Service_ClientConnectionEvent(bool connection)
        {
            Debug.WriteLine("--------------------------------Service_ClientConnectionEvent");
            // Nothing is sent on a disconnect. On connect, both requests go out in one
            // SendNumbersTopicToServer call, asking for the supported items and the current fan
            // status.
            if (connection)
            {
                List<Command> commands = new List<Command>();
                commands.Add(new Command { key = "Customize/SupportControl", value = new { key = "GETSUPPORT" } });
                commands.Add(new Command { key = "Fan/Control", value = new { key = "GETSTATUS" } });
                service.SendNumbersTopicToServer(commands);
            }
        }
        /// <summary>
        /// Add custom icon from resources by customize number
        /// </summary>
        /// <param name="mode">"0"=office "1"=gaming</param>
        /// <returns></returns>
        Icon GetTrayIcon(string mode = null)
        {
            // Picks a resource family by m_customid, then within it "0" gives the office icon, "1"
            // gaming, "2" turbo, and any other value, null included, the family's general icon.
            // Example: Monster_GR with "2" returns tray_icon_turbo_mode_Monster, and STD or any id
            // without its own branch with null returns gamingcenter_STD. A new customization needs
            // its own branch here and its four resources.
            if (m_customid == CustomizeNumber.BRIRATIX)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_BRIRATIX;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_BRIRATIX;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_BRIRATIX;
                }
                else
                    return Properties.Resources.controlcenter_BRIRATIX;
            }
            else if (m_customid == CustomizeNumber.Monster || m_customid == CustomizeNumber.Monster_GR)
            {
                // Monster and Monster_GR share one icon set.
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_Monster;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_Monster;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_Monster;
                }
                else
                    return Properties.Resources.controlcenter_Monster;
            }
            else if (m_customid == CustomizeNumber.Zenvalio)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_Zenvalio;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_Zenvalio;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_Zenvalio;
                }
                else
                    return Properties.Resources.controlcenter_Zenvalio;
            }
            else if (m_customid == CustomizeNumber.Welvolin)
            {
                // Welvolin maps to resources with the _MR suffix, not its own name.
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_MR;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_MR;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_MR;
                }
                else
                    return Properties.Resources.controlcenter_MR;
            }
            else if (m_customid == CustomizeNumber.Elsavia)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_Elsavia;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_Elsavia;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_Elsavia;
                }
                else
                    return Properties.Resources.controlcenter_Elsavia;
            }
            else if (m_customid == CustomizeNumber.Cyberex)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_Cyberex;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_Cyberex;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_Cyberex;
                }
                else
                    return Properties.Resources.controlcenter_Cyberex;
            }
            else if (m_customid == CustomizeNumber.BRABEVIA)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_BRABEVIA;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_BRABEVIA;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_BRABEVIA;
                }
                else
                    return Properties.Resources.controlcenter_BRABEVIA;
            }
            else if (m_customid == CustomizeNumber.TorveDex)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_TorveDex;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_TorveDex;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_TorveDex;
                }
                else
                    return Properties.Resources.controlcenter_TorveDex;
            }
            else if (m_customid == CustomizeNumber.QUADATIX)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_QUADATIX;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_QUADATIX;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_QUADATIX;
                }
                else
                    return Properties.Resources.controlcenter_QUADATIX;
            }
            else if (m_customid == CustomizeNumber.TorvoMex)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_TorvoMex;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_TorvoMex;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_TorvoMex;
                }
                else
                    return Properties.Resources.controlcenter_TorvoMex;
            }
            else if (m_customid == CustomizeNumber.Veldarex)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_Veldarex;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_Veldarex;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_Veldarex;
                }
                else
                    return Properties.Resources.controlcenter_Veldarex;
            }
            else if (m_customid == CustomizeNumber.CYBELIO)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_CYBELIO;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_CYBELIO;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_CYBELIO;
                }
                else
                    return Properties.Resources.controlcenter_CYBELIO;
            }
            else if (m_customid == CustomizeNumber.ZENDELIN)
            {
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode_ZENDELIN;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode_ZENDELIN;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode_ZENDELIN;
                }
                else
                    return Properties.Resources.controlcenter_ZENDELIN;
            }
            else
            {
                // Family for STD and for any customization id that has no branch above.
                if (mode == "0")
                {
                    return Properties.Resources.tray_icon_office_mode;
                }
                else if (mode == "1")
                {
                    return Properties.Resources.tray_icon_gaming_mode;
                }
                else if (mode == "2")
                {
                    return Properties.Resources.tray_icon_turbo_mode;
                }
                else
                    return Properties.Resources.gamingcenter_STD;
            }
        }
        /// <summary>
        /// Update systray icon and radio check only
        /// </summary>
        /// <param name="mode">"0"=office "1"=gaming</param>
        public void UpdateItemStatus(string mode)
        {
            try
            {
                // For "0", "1" or "2" exactly one item ends up checked. The turbo item is left
                // alone when turbo is unsupported, and any other mode, null included, falls to
                // default and leaves every check as it was.
                switch (mode)
                {
                    case "0":
                        gamingModeItem.Checked = false;
                        officeModeItem.Checked = true;
                        if(bTurboModeSupport)
                            turboModeItem.Checked = false;
                        break;
                    case "1":
                        gamingModeItem.Checked = true;
                        officeModeItem.Checked = false;
                        if (bTurboModeSupport)
                            turboModeItem.Checked = false;
                        break;
                    case "2":
                        gamingModeItem.Checked = false;
                        officeModeItem.Checked = false;
                        if (bTurboModeSupport)
                            turboModeItem.Checked = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(string.Format("UpdateItemStatus Failed {0}", e.ToString()));
            }
        }
        private void LoadRegistry()
        {
            try
            {
                // Each step runs only if the ones before it succeeded. An exception in GetCustomId
                // or GetAppLanguageName skips the later reads, so values not yet read keep their
                // field defaults, such as "en-us" and both support flags off.
                m_customid = GetCustomId();
                m_sLang = GetAppLanguageName();
                // Support item
                UpdateItemSupport();
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            
        }
        private CustomizeNumber GetCustomId()
        {
            using (var key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var gamingCenterKey = key64.OpenSubKey("SOFTWARE\\OEM\\GamingCenter2"))
            {
                // A missing subkey or value gives STD. A present value is unboxed straight to the
                // enum, so a value that does not unbox to it throws, and LoadRegistry catches the
                // exception.
                var value = gamingCenterKey?.GetValue("CustomizeTarget", CustomizeNumber.STD);

                return value != null ? (CustomizeNumber)value : CustomizeNumber.STD;
            }
        }
        private string GetAppLanguageName()
        {
            using (var key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var gamingCenterKey = key64.OpenSubKey("SOFTWARE\\OEM\\GamingCenter2"))
            {
                // A missing key gives "en-us". A value that is not a string makes the cast throw,
                // which LoadRegistry catches.
                var value = gamingCenterKey?.GetValue("Language", "en-us");

                return (string)value ?? "en-us";
            }
        }
        private void UpdateItemSupport()
        {
            using (var key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var itemSupportKey = key64.OpenSubKey("SOFTWARE\\OEM\\GamingCenter2\\ItemSupport"))
            {
                // Support Turbo Mode
                var value = itemSupportKey?.GetValue("TurboModeSupport", 0);
                // Convert.ToInt32 turns null from a missing subkey into 0, so missing data reads
                // as unsupported. Only a value equal to 1 enables the flag; a string "1" converts
                // to 1 as well.
                int nVal = Convert.ToInt32(value);
                if (nVal == 1)
                {
                    // The flags are only set here, never cleared, so a value of 0 leaves them as
                    // they already were.
                    bTurboModeSupport = true;
                }
                // Commercial
                value = itemSupportKey?.GetValue("IsProjectIdCommercial", 0);
                nVal = Convert.ToInt32(value);
                if (nVal == 1)
                {
                    bIsProjectIdCommercial = true;
                }
            }
        }

        /// <summary>
        /// Open UWP application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OpenApp(object sender, EventArgs e)
        {
            StorageExtensions.WriteLog("SystrayComponent","OpenApp");

            try
            {
                // Launches the first app list entry of this package. Any failure is swallowed, so
                // a failed launch shows nothing to the user.
                IEnumerable<AppListEntry> appListEntries = await Package.Current.GetAppListEntriesAsync();

                await appListEntries.First().LaunchAsync();
            }
            catch
            {

            }
        }

        async void SendToUWP(object sender, EventArgs e)
        {
            StorageExtensions.WriteLog("SystrayComponent", "SendToUWP");
            var message = new ValueSet
            {
                { "content", "Message from Systray Extension" }
            };
            // Sends a single content entry through the same lazily opened connection that Exit
            // uses.
            await SendToUWP(message);
        }
        void OpenLegacy(object sender, EventArgs e)
        {
            StorageExtensions.WriteLog("SystrayComponent", "OpenLegacy");
            // Each call opens a new Form1, separate from the configWindow created along with this
            // context.
            var form = new Form1();
            form.Show();
        }

        /// <summary>
        /// Set to gaming mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GamingMode(object sender, EventArgs e)
        {
            // Only publishes the request. The menu check and icon change when the service reports
            // the new mode on Fan/Status or Tray/Status. The null-conditional call covers the
            // service being cleared by Exit.
            service?.PublishTopic("Fan/Control", new { key = "OPERATING_GAMING_MODE" });
        }
        /// <summary>
        /// Set to office mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OfficeMode(object sender, EventArgs e)
        {
            // Same flow as GamingMode: the checks follow only once a status message reports office
            // mode.
            service?.PublishTopic("Fan/Control", new { key = "OPERATING_OFFICE_MODE" });
        }
        /// <summary>
        /// Set to turbo mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TurboMode(object sender, EventArgs e)
        {
            // Same flow as GamingMode; the item is only in the menu when turbo support was
            // reported.
            service?.PublishTopic("Fan/Control", new { key = "OPERATING_TURBO_MODE" });
        }
        /// <summary>
        /// Exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Exit(object sender, EventArgs e)
        {
            // The service is disposed and nulled before the exit message is sent, so an Exit or a
            // mode item clicked while that message is on its way does nothing.
            if (service == null)
            {
                return;
            }
            StorageExtensions.WriteLog("SystrayComponent","Exit");

            // Disconnects only when connected, but Dispose runs either way before the field is
            // cleared.
            if (service.Connected)
            {
                service.Disconnect();
            }
            service.Dispose();
            service = null;


            var message = new ValueSet
            {
                { "exit", "" }
            };
            // The exit message goes to the packaged app before the tray tears itself down.
            // SendToUWP swallows failures, so the tray exits even if delivery fails.
            await SendToUWP(message);

            // Hiding the icon before Application.Exit takes it out of the notification area as the
            // process ends.
            notifyIcon.Visible = false;
            notifyIcon = null;
            Application.Exit();
        }

        /// <summary>
        /// Event from MQTT service
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="data"></param>
        private async void Service_DataChange(object topic, object data)
        {
            // Runs on the UI thread through the lambda posted in the constructor, so it can change
            // notifyIcon and the menu items directly. Topics other than the four cases are
            // ignored.
            switch (topic as String)
            {
                case "Fan/Status":
                    try
                    {
                        System.Console.WriteLine("MqttData  {0} {1}", topic, data);

                        // Round-trips the payload through JSON text to turn whatever object the
                        // service delivers into a MyRamFan1p5.
                        var jsonString = await Json.StringifyAsync(data);
                        // The field is replaced even when the payload lacks OperatingMode. In that
                        // case MyRamFan1p5.OperatingMode is null while m_OperatingMode keeps the
                        // older value.
                        MyRamFan1p5 = await Json.ToObjectAsync<MyRamFan1p5>(jsonString);

                        if (MyRamFan1p5.OperatingMode != null)
                        {
                            this.m_OperatingMode = MyRamFan1p5.OperatingMode;
                        }

                        // Update tray icon by mode
                        if (notifyIcon != null)
                        {
                            // The icon changes only for "0", "1" or "2"; any other value keeps the
                            // current icon.
                            if (MyRamFan1p5.OperatingMode == "0")
                            {
                                notifyIcon.Icon = GetTrayIcon("0");
                            }
                            else if (MyRamFan1p5.OperatingMode == "1")
                            {
                                notifyIcon.Icon = GetTrayIcon("1");
                            }
                            else if (MyRamFan1p5.OperatingMode == "2")
                            {
                                notifyIcon.Icon = GetTrayIcon("2");
                            }
                        }

                        StorageExtensions.WriteLog("SystrayComponent", string.Format("Service_DataChange Fan/Status, OperatingMode: {0}", MyRamFan1p5.OperatingMode));

                        // Update tray radio options
                        UpdateItemStatus(MyRamFan1p5.OperatingMode);
                        
                    }
                    catch (Exception error)
                    {

                        Debug.WriteLine("Update to UI error --> " + error.Message);
                    }
                    break;
                case "Tray/Status":
                    try
                    {
                        System.Console.WriteLine("MqttData  {0} {1}", topic, data);

                        var jsonString = await Json.StringifyAsync(data);
                        // Read as dynamic, so only OperatingMode is looked at and the rest of the
                        // payload is ignored.
                        var Items = await Json.ToObjectAsync<dynamic>(jsonString);

                        if (Items["OperatingMode"] != null)
                        {
                            // Converted to text so it can be compared with the "0"/"1"/"2" strings
                            // that GetTrayIcon and UpdateItemStatus expect.
                            string OperatingMode = Convert.ToString(Items["OperatingMode"]);
                            if (OperatingMode != null)
                            {
                                this.m_OperatingMode = OperatingMode;
                            }

                            // Update tray icon by mode
                            if (notifyIcon != null)
                            {
                                if (OperatingMode == "0")
                                {
                                    notifyIcon.Icon = GetTrayIcon("0");
                                }
                                else if (OperatingMode == "1")
                                {
                                    notifyIcon.Icon = GetTrayIcon("1");
                                }
                                else if (OperatingMode == "2")
                                {
                                    notifyIcon.Icon = GetTrayIcon("2");
                                }
                            }

                            StorageExtensions.WriteLog("SystrayComponent", string.Format("Service_DataChange Tray/Status, OperatingMode: {0}", OperatingMode));

                            // Update tray radio options
                            UpdateItemStatus(OperatingMode);
                        }
                    }
                    catch (Exception error)
                    {
                        Debug.WriteLine("Update to UI error --> " + error.Message);
                    }
                    break;
                case "Customize/SupportInfo":
                    try
                    {
                        var jsonString = await Json.StringifyAsync(data);
                        var Items = await Json.ToObjectAsync<dynamic>(jsonString);

                        // This flag can only turn on here, never off. A menu built without the
                        // turbo item gains it here, and UpdateItemStatus checks it from this point.
                        if (Items["TurboModeSupport"] != null)
                        {
                            // Example: TurboModeSupport 1 adds turboModeItem once. A repeated
                            // message finds it already in the submenu and adds nothing, and 0 or a
                            // missing key changes nothing.
                            if (Convert.ToInt32(Items["TurboModeSupport"]) == 1)
                            {
                                bTurboModeSupport = true;
                                if (!modeMenuItem.MenuItems.Contains(turboModeItem))
                                {
                                    modeMenuItem.MenuItems.Add(turboModeItem);
                                }
                            }

                        }
                    }
                    catch (Exception error)
                    {
                        Debug.WriteLine("Update to UI error --> " + error.Message);
                    }
                    break;

                case "Languages/Control":
                    try
                    {
                        var jsonString = await Json.StringifyAsync(data);
                        var Items = await Json.ToObjectAsync<dynamic>(jsonString);

                        if (Items["Lang"] != null)
                        {
                            // The .resx strings load first and the JSON file then overrides any
                            // key it holds, so a JSON file holding only strTrayExit changes just
                            // that label. LoadResourceLanguage never touches the menu; the end of
                            // LoadJsonLanguage retitles it.
                            m_sLang = Convert.ToString(Items["Lang"]);
                            LoadResourceLanguage(m_sLang);
                            LoadJsonLanguage(m_sLang);
                        }
                    }
                    catch (Exception error)
                    {

                        Debug.WriteLine("Update to UI error --> " + error.Message);
                    }
                    break;

            }
        }


        /// <summary>
        /// Sending message to UWP
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private async Task SendToUWP(ValueSet message)
        {
            try
            {
                // One connection is opened and reused. Connection_ServiceClosed resets the field,
                // so a later call opens a fresh one.
                if (connection == null)
                {
                    connection = new AppServiceConnection();

                    connection.PackageFamilyName = Package.Current.Id.FamilyName;
                    // The app service is addressed by this package's family name and this service
                    // name, so the packaged app has to expose a service under exactly this name.
                    connection.AppServiceName = "SystrayExtensionService";

                    connection.ServiceClosed += Connection_ServiceClosed;

                    var status = await connection.OpenAsync();

                    if (status != AppServiceConnectionStatus.Success)
                    {
                        // A failed open shows the status in a message box and sends nothing.
                        MessageBox.Show("Status: " + status.ToString()); 
                        return;
                    }
                }

                // Any exception from opening or sending is swallowed, so callers never see
                // delivery failures.
                await connection.SendMessageAsync(message);
            }
            catch { }
        }

        /// <summary>
        /// The app service closed: the connection is dropped, so the next SendToUWP opens a new one
        /// </summary>
        private void Connection_ServiceClosed(AppServiceConnection sender, AppServiceClosedEventArgs args)
        {
            // Detaches the handler before dropping the reference, so the closed connection no
            // longer calls back into this context.
            connection.ServiceClosed -= Connection_ServiceClosed;
            connection = null;
        }

        private async void LoadJsonLanguage(string language)
        {
            try
            {
                // Loads the JSON strings from one folder above the startup folder. A null result,
                // for a file that is missing or outside that folder, skips the overrides, but the
                // menu texts below are still applied.
                dynamic fileResource = await LoadLanguageResourceFromPath<dynamic>(language, Assembly.GetExecutingAssembly());

                if (fileResource != null)
                {
                    foreach (string key in LanguageKey)
                    {
                        // A key absent from the file, or present with a null value, leaves the
                        // current MainModel string, normally the one from the .resx file.
                        string value = fileResource.ContainsKey(key) ? fileResource[key] : null;
                        if(value != null)
                        {
                            if (key == "strTrayLaunch") 
                            {
                                mainModel.strTrayLaunch = value;
                            }
                            else if (key == "strTrayLaunchControlCenter")
                            {
                                mainModel.strTrayLaunchControlCenter = value;
                            }
                            else if (key == "strTrayOperatingModes")
                            {
                                mainModel.strTrayOperatingModes = value;
                            }
                            else if (key == "strTrayGamingMode")
                            {
                                mainModel.strTrayGamingMode = value;
                            }
                            else if (key == "strTrayOfficeMode") 
                            {
                                mainModel.strTrayOfficeMode = value;
                            }
                            else if (key == "strTrayBalanceMode") 
                            {
                                mainModel.strTrayBalanceMode = value;
                            }
                            else if (key == "strTray20dbMode") 
                            {
                                mainModel.strTray20dbMode = value;
                            }
                            else if (key == "strTrayBasicMode") 
                            {
                                mainModel.strTrayBasicMode = value;
                            }
                            else if (key == "strTraySilentMode") 
                            {
                                mainModel.strTraySilentMode = value;
                            }
                            else if (key == "strTrayTurboMode") 
                            {
                                mainModel.strTrayTurboMode = value;
                            }
                            else if (key == "strTrayExit") 
                            {
                                mainModel.strTrayExit = value;
                            }
                        }
                        
                    }
                }
                // Update systray item text, also when no JSON file overrides the .resx strings
                modeMenuItem.Text = mainModel.strTrayOperatingModes;
                // Mirrors InitSystray's label choice, so a language change retitles exactly the
                // items that InitSystray built.
                if (bIsProjectIdCommercial)
                {
                    openMenuItem.Text = mainModel.strTrayLaunchControlCenter;
                    if (m_customid == CustomizeNumber.SOLRELOR)
                    {
                        gamingModeItem.Text = mainModel.strTrayBasicMode;
                        officeModeItem.Text = mainModel.strTraySilentMode;
                    }
                    else
                    {
                        gamingModeItem.Text = mainModel.strTrayBalanceMode;
                        officeModeItem.Text = mainModel.strTray20dbMode;
                    }
                }
                else
                {
                    openMenuItem.Text = mainModel.strTrayLaunch;
                    gamingModeItem.Text = mainModel.strTrayGamingMode;
                    officeModeItem.Text = mainModel.strTrayOfficeMode;
                }
                // The turbo text is set whether or not the item is in the menu, so it is already
                // translated if SupportInfo adds the item later.
                turboModeItem.Text = mainModel.strTrayTurboMode;
                exitMenuItem.Text = mainModel.strTrayExit;
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }
        
        
        private void LoadResourceLanguage(string language)
        {
            try
            {
                // The .resx folder is Resources_String directly under the startup folder (zero
                // levels up), while the JSON strings sit one level higher.
                string startupDirectoryPath = Application.StartupPath;
                string parentDirectoryPath = GetParentDirectoryPath(startupDirectoryPath, 0);
                string resourceFolder = parentDirectoryPath + @"\Resources_String";
                string resourceFile = resourceFolder + $@"\{language}.resx";

                // The language comes from the registry or an MQTT message, so the resolved path is
                // checked to stay inside Resources_String. Example: a language of "..\x" resolves
                // outside the folder and throws before any file is opened.
                if (!IsPathInsideFolder(resourceFolder, resourceFile))
                {
                    throw new FileNotFoundException("Language resource file not found.", resourceFile);
                }

                // A name missing from the file gives null from GetString, so that MainModel string
                // becomes null unless the JSON file later supplies it.
                using (ResXResourceSet fileResource = new ResXResourceSet(resourceFile))
                {
                    mainModel.strTrayLaunch = fileResource.GetString(nameof(mainModel.strTrayLaunch));
                    mainModel.strTrayLaunchControlCenter = fileResource.GetString(nameof(mainModel.strTrayLaunchControlCenter));
                    mainModel.strTrayOperatingModes = fileResource.GetString(nameof(mainModel.strTrayOperatingModes));
                    mainModel.strTrayGamingMode = fileResource.GetString(nameof(mainModel.strTrayGamingMode));
                    mainModel.strTrayOfficeMode = fileResource.GetString(nameof(mainModel.strTrayOfficeMode));

                    mainModel.strTrayBalanceMode = fileResource.GetString(nameof(mainModel.strTrayBalanceMode));
                    mainModel.strTray20dbMode = fileResource.GetString(nameof(mainModel.strTray20dbMode));
                    mainModel.strTrayBasicMode = fileResource.GetString(nameof(mainModel.strTrayBasicMode));
                    mainModel.strTraySilentMode = fileResource.GetString(nameof(mainModel.strTraySilentMode));

                    mainModel.strTrayTurboMode = fileResource.GetString(nameof(mainModel.strTrayTurboMode));

                    mainModel.strTrayExit = fileResource.GetString(nameof(mainModel.strTrayExit));
                }

              
            }
            catch (Exception ex)
            {
                // Any failure, such as a path outside the folder or a missing or unreadable file,
                // shows a message box and leaves the strings not yet assigned as they were.
                MessageBox.Show("Resources_String is not found. " + ex.ToString());
            }
        }
        private static async Task<T> LoadLanguageResourceFromPath<T>(string language, Assembly assembly)
        {
            string startupDirectoryPath = Application.StartupPath;
            // One level up from the startup folder, unlike the .resx folder, which sits directly
            // in it.
            string parentDirectoryPath = GetParentDirectoryPath(startupDirectoryPath, 1);

            string jsonFolder = parentDirectoryPath + @"\Strings_Json";
            string jsonFilePath = jsonFolder + $@"\{language}.json";

            // The containment check runs before File.Exists, so no path outside Strings_Json is
            // probed. When either test fails, the method returns default(T), which is null for
            // dynamic.
            if (IsPathInsideFolder(jsonFolder, jsonFilePath) && File.Exists(jsonFilePath))
            {
                string lang = File.ReadAllText(jsonFilePath);

                // Parsed with the same Json helper that turns the status payloads into objects.
                return await Json.ToObjectAsync<T>(lang);
            }
            return default(T);
        }

        private static bool IsPathInsideFolder(string folderPath, string filePath)
        {
            // Appending one separator after trimming makes the prefix test match whole folder
            // names. With folder C:\app\Strings_Json, the file C:\app\Strings_JsonX\en-us.json
            // does not start with C:\app\Strings_Json\ and is rejected. GetFullPath also collapses
            // ".." before the comparison, which ignores case.
            string folder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(filePath);
            return file.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }

        public static string GetParentDirectoryPath(string folderPath, int levels)
        {
            var parent = folderPath;


            // Climbs the given number of parents and stops early at the root, while levels 0
            // returns folderPath unchanged. Example: C:\app\bin with 1 gives C:\app, and with 5
            // gives C:\.
            for (int i = 0; i < levels; i++)
            {
                if (Directory.GetParent(parent) != null)
                {
                    parent = Directory.GetParent(parent).FullName;
                }
                else
                {
                    return parent;
                }
            }

            return parent;
        }


    }
}
