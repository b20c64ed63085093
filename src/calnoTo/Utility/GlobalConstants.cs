/*
 * Holds shared settings as public static fields: file names and paths, widget type and status
 * strings, log prefixes, download states, view numbers, command-line switches, preference page
 * names and language codes. None of the fields is readonly, so the counters and strings at the end
 * also act as mutable state that any code can change at run time.
 */
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace calnoTo.Utility
{
    public class GlobalConstants
    {
        /// <summary>
        /// All members are static, so an instance carries no data.
        /// </summary>
        public GlobalConstants()
        {
        }
        public static string SELRITEC_FOLDER = @"\iYogi";
        /// <summary>
        /// The leading backslash lets this be appended directly to a folder path that has no
        /// trailing separator. USER_SETTINGS_PATH, by contrast, is a relative path.
        /// </summary>
        public static string USER_SETTINGS_FILE = @"\iYogitoolbarUserSettings.XML";   //user setting file used by toolbar engine
        public static string USER_SETTINGS_PATH = @"settings\iYogitoolbarUserSettings.XML"; // default user setting file used by XML API
        public static string XML_USERDATA_FILE = @"selriTecUserData.XML";
        public static string WIDGETYPE_PRE = @"predefine";
        public static string WIDGETYPE_USER = @"userdefine";
        public static string WIDGETYPE_EXEC = @"Executable";
        public static string WIDGETYPE_WEB = @"URL widget";
        public static string WIDGETYPE_STATIC = @"Static Widget";      
        
        public static string XML_CONFIG_FILE = @"iYogitoolbarConfig.XML";
     
        public static string SKIN_CONFIG_FILE = @"skin\ModernUIView\iYogitoolbarSkinSettings.xml";

        /// <summary>
        /// Has the same file name as XML_USERDATA_FILE, so both fields name one file.
        /// </summary>
        public static string APP_CONFIG_FILE = @"selriTecUserData.XML";
        public static string ACTIVATION_DLL_PATH = @"\SDActivation.dll";

        /// <summary>
        /// The trailing separator lets a file name be appended directly.
        /// </summary>
        public static string ICON_FILE = "icon\\";

        //get arrtibute from config.ini
        public static string INI_FILE = @"\Config.ini";
       
        // For Reading UI Setting File For Widget status
        public static string WIDGESTATUS_ACTIVE = "Active";
        public static string WIDGESTATUS_INACTIVE = "Inactive";
        public static string WIDGESTATUS_REMOVE = "Removed";
        // used for pre-define reset, do not remove pre-define
        public static string WIDGESTATUS_NOREMOVE = "NoRemove";

        // Log File Error Handling
        public static int ERROR_FILE_DIR_CREATION = -107; ////Log File does not exists, Log directory can not create

        /// <summary>
        /// Both "INFO : " and "DEBUG: " take seven characters, and each prefix ends in a space so
        /// the message text can follow directly.
        /// </summary>
        public static string LOG_INFO_STR = "INFO : ";
        public static string LOG_DEBUG_STR = "DEBUG: ";
        public static string LOG_EXCEPTION_STR = "EXCEPTION: ";
        public static string LOG_ERROR_STR = "ERROR: ";

        // Check User Setting for Download Details
        public static string CURRENTDOWNLOADSTATUS_INITIAL = "INITIAL";
        public static string CURRENTDOWNLOADSTATUS_PENDING = "PENDING";
        public static string CURRENTDOWNLOADSTATUS_DOWNLOADED = "DOWNLOADED";
        public static string CURRENTDOWNLOADSTATUS_INSTALLED = "INSTALLED";
        public static string CURRENTDOWNLOADSTATUS_CHECKED = "CHECKED";
        /// <summary>
        /// Unlike the other states, this one contains a space.
        /// </summary>
        public static string CURRENTDOWNLOADSTATUS_INSTALLFAILED = "INSTALL FAILED";

        //User Setting for View
        public static int DOCKVIEW = 1;
        /// <summary>
        /// DOCKVIEW (1) and MODERNVIEW (3) are the values that SkinType names as Default and
        /// AllTimeTop.
        /// </summary>
        public static int TABLETVIEW = 2;
        public static int MODERNVIEW = 3;

        // SD Arguments
        public static string SD = "-sd";

        // SD Preferences
        public static string PREFERENCES = "-SDPreferences";

        public static string PREFERENCES_GENERAL = "General";
        public static string PREFERENCES_APPEARANCE = "Appearance";
        public static string PREFERENCES_COMPONENTS = "Components";
        public static string PREFERENCES_SKINCHOOSER = "SkinChooser";
        public static string PREFERENCES_ACTIVATE = "Activate";
        public static string PREFERENCES_ACTIVATION = "Activation";
        public static string PREFERENCES_DefaultHomePage = "http://www.selritec.example";

        /// <summary>
        /// Language codes are stored as numeric strings rather than ints.
        /// </summary>
        public static string PREFERENCES_LANGUAGE_GERMAN = "1031";
        public static string PREFERENCES_LANGUAGE_ENGLISH = "1033";
        public static string PREFERENCES_LANGUAGE_SPAIN = "1034";
        public static string PREFERENCES_LANGUAGE_FRENCH = "1036";
        /// <summary>
        /// Holds a boolean as text, in the same form that bool.ToString produces.
        /// </summary>
        public static string VerifyWithTD = "False";
        /// <summary>
        /// Starts at zero, as TDCounterSave below does.
        /// </summary>
        public static int TDCounter = 0;
        public static string accessCode = "";
        public static string oldEmailID = "";
        public static string oldPhone = "";

        public static string brandingCompany = "Northbrook";

        public static int TDCounterSave=0;
        public static string ProductNameOld = "";

    }
}
