/*
 * Holds one shared set of tray menu captions, one string per menu entry, reached through
 * CreateInstance. The property names match the keys of the zh_tw string resources. Each field
 * stays null until its setter runs.
 */
namespace SystrayComponent.Models
{
    internal class MainModel
    {
        /// <summary>
        /// Backing fields for the captions below. None has an initial value, so every getter
        /// returns null until something assigns it.
        /// </summary>
        private string _strTrayLaunch;
        private string _strTrayLaunchControlCenter;
        private string _strTrayOperatingModes;
        private string _strTrayGamingMode;
        private string _strTrayOfficeMode;
        private string _strTrayBalanceMode;
        private string _strTray20dbMode;
        private string _strTrayBasicMode;
        private string _strTraySilentMode;
        private string _strTrayTurboMode;
        private string _strTrayExit;

        /// <summary>
        /// Built once when the class is first used. Captions set through CreateInstance anywhere
        /// are seen by every other reader of it.
        /// </summary>
        private static readonly MainModel model = new MainModel();

        /// <summary>
        /// Returns the existing object on every read and never creates a new one.
        /// </summary>
        public static MainModel CreateInstance => model;

        public string strTrayLaunch
        {
            // != compares string contents, so assigning equal text, or null over null, leaves the
            // field untouched.
            set { if (value != _strTrayLaunch) { _strTrayLaunch = value; } }
            get { return _strTrayLaunch; }
        }

        public string strTrayLaunchControlCenter
        {
            set { if (value != _strTrayLaunchControlCenter) { _strTrayLaunchControlCenter = value; } }
            get { return _strTrayLaunchControlCenter; }
        }

        public string strTrayOperatingModes
        {
            set { if (value != _strTrayOperatingModes) { _strTrayOperatingModes = value; } }
            get { return _strTrayOperatingModes; }
        }

        public string strTrayGamingMode
        {
            set { if (value != _strTrayGamingMode) { _strTrayGamingMode = value; } }
            get { return _strTrayGamingMode; }
        }

        public string strTrayOfficeMode
        {
            set { if (value != _strTrayOfficeMode) { _strTrayOfficeMode = value; } }
            get { return _strTrayOfficeMode; }
        }

        public string strTrayBalanceMode
        {
            set { if (value != _strTrayBalanceMode) { _strTrayBalanceMode = value; } }
            get { return _strTrayBalanceMode; }
        }

        public string strTray20dbMode
        {
            set { if (value != _strTray20dbMode) { _strTray20dbMode = value; } }
            get { return _strTray20dbMode; }
        }

        public string strTrayBasicMode
        {
            set { if (value != _strTrayBasicMode) { _strTrayBasicMode = value; } }
            get { return _strTrayBasicMode; }
        }

        public string strTraySilentMode
        {
            set { if (value != _strTraySilentMode) { _strTraySilentMode = value; } }
            get { return _strTraySilentMode; }
        }

        public string strTrayTurboMode
        {
            set { if (value != _strTrayTurboMode) { _strTrayTurboMode = value; } }
            get { return _strTrayTurboMode; }
        }
        public string strTrayExit
        {
            // Like the other setters, an assignment raises no event and has no other effect.
            set { if (value != _strTrayExit) { _strTrayExit = value; } }
            get { return _strTrayExit; }
        }
    }
}
