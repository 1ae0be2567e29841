/*
 * Provides the names of per-user data files, registry key paths and value names used by the
 * library, and the service call timeout.
 */
using System;

namespace FreeBusyLib
{
    public class AppConstants
    {
        public const string USER_DATA_DIRECTORY = "ZalbeZa3";
        public const string USER_DATA_FILE = "ZalbeZaViewer.dat";
        public const string USER_DATA_OUTLOOK_FILE = "ZalbeZaOutlook.dat";
        public const string USER_DATA_DOCK_SETTINGS_FILE = "ZalbeZaDockSettings.dat";

        /// <summary>
        /// The {0} placeholder is filled with string.Format; for example, 11 gives
        /// "Software\Microsoft\Office\11.0\Outlook\...".
        /// </summary>
        public const string OUTLOOK_FREEBUSY_REG_PATH = "Software\\Microsoft\\Office\\{0}.0\\Outlook\\Options\\Calendar\\Internet Free/Busy";
        public const string OUTLOOK_FREEBUSY_REG_KEY = "Read URL";
        public const string OUTLOOK_FREEBUSY_WARN_REG_KEY = "ShowSignupAlert";
        /// <summary>
        /// %NAME% and %SERVER% are literal tokens; this class never substitutes them.
        /// </summary>
        public const string OUTLOOK_FREEBUSY_READURL = "%NAME%@%SERVER%.vfb";

        public const string SETTINGS_REG_PATH_ZALBEZA = "Software\\ZalbeZa";
        public const string SETTINGS_REG_PATH_ADDIN = "Software\\ZalbeZa\\AddInSettings";
        public const string SETTINGS_REG_KEY_SHOW_REGISTRATION_AT_STARTUP = "ShowRegAtStartup";

        public const string OUTLOOK_TEST_REG_PATH = "Software\\Microsoft\\Office\\{0}.0\\Outlook";

        public const string OUTLOOK_ADDIN_REG_PATH = "Software\\Microsoft\\Office\\Outlook\\Addins\\ZalbeZaAddIn.Connect";

        public AppConstants() { }

        public static int ServiceTimeout()
        {
            // 20 seconds converts to 20000 milliseconds, computed on each call.
            return (int)TimeSpan.FromSeconds(20).TotalMilliseconds;
        }

    }
}
