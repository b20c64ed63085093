/*
 * Reads an AppPath value from a settings XML file whose path is GetModulePath plus
 * APP_CONFIG_FILE. GetAppDataPath asks GetAppDataSettingsPath for that path, loads the file and
 * takes AppPath from a USERDATA root element. Both methods log any exception through LogManager
 * and return an empty string instead of throwing.
 */
using calnoTo.Utility;
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace calnoTo.Class
{
    public class AppDataXml
    {
        public static string GetAppDataPath()
        {
            try
            {
                string appDataXmlPath = GetAppDataSettingsPath();
                // An empty path means the file is absent or locating it failed, so control falls
                // through to the empty return.
                if (!string.IsNullOrEmpty(appDataXmlPath))
                {
                    XmlDocument appDataXmlDoc = new XmlDocument();
                    appDataXmlDoc.Load(appDataXmlPath);

                    // Relative to the document node this matches only a root element named
                    // USERDATA, so the loop runs at most once.
                    XmlNodeList xInstallations = appDataXmlDoc.SelectNodes("USERDATA");
                    if(xInstallations != null)
                    {
                        foreach (XmlNode xInstallation in xInstallations)
                        {
                            // A missing AppPath child yields an empty string rather than null.
                            string appPath = xInstallation.SelectSingleNode("AppPath") == null ? string.Empty : xInstallation.SelectSingleNode("AppPath").InnerText;
                            return appPath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // StackFrame(1) is the caller's frame, so lineNo is the caller's line (0 without
                // debug symbols), not the line that threw.
                System.Diagnostics.StackFrame line = new System.Diagnostics.StackFrame(1, true);
                string file = "AppDataXml";
                int lineNo = line.GetFileLineNumber();
                string method = MethodBase.GetCurrentMethod().Name;
                string message = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNo.ToString(), method, file, ex.Source);
                LogManager.WriteToFile(message, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return string.Empty;
        }

        /// <summary>Gets the path of the AppData settings file if it exists</summary>
        /// <returns>string of the file path</returns>
        public static string GetAppDataSettingsPath()
        {
            try
            {
                string appDataXmlPath = Utility.Utility.GetModulePath() + GlobalConstants.APP_CONFIG_FILE;
                // A missing file is reported as an empty path, not as an error.
                if (!File.Exists(appDataXmlPath))
                {
                    return string.Empty;
                }
                return appDataXmlPath;
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame line = new System.Diagnostics.StackFrame(1, true);
                string file = "AppDataXml";
                int lineNo = line.GetFileLineNumber();
                string method = MethodBase.GetCurrentMethod().Name;
                string message = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNo.ToString(), method, file, ex.Source);
                LogManager.WriteToFile(message, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return string.Empty;
        }
    }
}
