/*
 * Loads the three settings sources the application starts from: the XML config file and the skin
 * config file beside the executable, and the encrypted user settings file in the app data folder.
 * Each Initialize method builds the path, hands it to the matching LoadFromXML, stores the result
 * in its property and reports through a bool. Exceptions are logged through LogManager rather than
 * thrown, and a property should be read only after its method has run.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using calnoTo.Class;
using System.IO;

namespace calnoTo.Utility
{
    /// <summary>
    /// Class to manage all the setting initialization task
    /// </summary>
    public class AppSetting
    {
        public XMLConfigFile XMLConfigFileData { get; set; }

        public UserSettingsXML UserSettingsXMLData { get; set; }

        public SkinConfigFile SkinConfigFileData { get; set; }

        /// <summary>
        /// Initialize the XMLConfigFile object.
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            /*
             * 1) Initializes XMLConfigFile object by deserializing it from the .XML file
             */
            string configFileName;
            try
            {
                // The path is the module folder joined to the file-name constant by plain
                // concatenation. A missing file returns false before any parsing.
                configFileName = Utility.GetModulePath() + GlobalConstants.XML_CONFIG_FILE;

                if (!File.Exists(configFileName))
                    return false;

                XMLConfigFile xmlConfigFile = new XMLConfigFile();

                // The property takes whatever the load returns, so a reload that yields null
                // clears any earlier data.
                XMLConfigFileData = xmlConfigFile.LoadFromXML(configFileName);

                if (XMLConfigFileData == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // lineNum comes from the caller's frame, so it points into the method that called
                // Initialize, not to the failing line.
                var lastFrame = new StackFrame(1, true);
                var classname = GetType().Name;
                var lineNum = lastFrame.GetFileLineNumber();
                var currentMethod = MethodBase.GetCurrentMethod().Name;

                string log = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum,
                    currentMethod, classname, ex.Source);

                LogManager.WriteToFile(log, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }

            return false;
        }

        /// <summary>
        /// Initialize the User Setting object
        /// </summary>
        /// <returns></returns>
        public bool InitializeUserSettings()
        {
            /*
             * 1) Initializes UserSettingsXML object by deserializing it from the .XML file
             */

            string appDataPath, filePath;
            try
            {
                appDataPath = string.Empty;
                // GetAppDataPath fills appDataPath through ref and reports success. The file-name
                // constant is then appended directly.
                if (Utility.GetAppDataPath(ref appDataPath))
                {
                    filePath = string.Empty;
                    filePath = appDataPath;
                    filePath += GlobalConstants.USER_SETTINGS_FILE;
                    UserSettingsXML userSetting = new UserSettingsXML();
                    // Exceptions from the decryption step, which LoadFromXML does not catch, land
                    // in the catch below. Parse errors instead come back here as null.
                    UserSettingsXMLData = userSetting.LoadFromXML(filePath);

                    // A null from LoadFromXML, for an empty decrypted file or any parse error, is
                    // the only path to false in this method.
                    if (UserSettingsXMLData == null)
                        return false;

                    return true;
                }
            }
            catch (Exception ex)
            {
                var lastFrame = new StackFrame(1, true);
                var classname = GetType().Name;
                var lineNum = lastFrame.GetFileLineNumber();
                var currentMethod = MethodBase.GetCurrentMethod().Name;

                string log = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum,
                    currentMethod, classname, ex.Source);

                LogManager.WriteToFile(log, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return true;
        }

        /// <summary>
        /// Initialize the SkinConfigFile object.
        /// </summary>
        /// <returns></returns>
        public bool InitializeSkinSettings()
        {
            /*
             * 1) Initializes SkinConfigFile object by deserializing it from the .XML file
             */
            string configFileName;
            try
            {
                // Same pattern as Initialize, using the skin config file name instead.
                configFileName = Utility.GetModulePath() + GlobalConstants.SKIN_CONFIG_FILE;

                if (!File.Exists(configFileName))
                    return false;

                SkinConfigFile skinConfigFile = new SkinConfigFile();

                // A null result is stored as well and then reported as false on the next line.
                SkinConfigFileData = skinConfigFile.LoadFromXML(configFileName);

                if (SkinConfigFileData == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                var lastFrame = new StackFrame(1, true);
                var classname = GetType().Name;
                var lineNum = lastFrame.GetFileLineNumber();
                var currentMethod = MethodBase.GetCurrentMethod().Name;

                string log = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum,
                    currentMethod, classname, ex.Source);

                LogManager.WriteToFile(log, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }

            return false;
        }
    }
}
