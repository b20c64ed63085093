/*
 * Static helpers that locate the application's install folder from the registry and its per-user
 * data folder, seed and find the user settings file, read widget flags from the loaded
 * configuration, switch launch-at-logon on or off, and convert text to and from an "=XX" escaped
 * UTF-8 form. The class keeps no fields of its own; shared state comes from
 * GlobalVariables.MainObj, whose registry key names, executable names and
 * AppSetting.XMLConfigFileData.WidgetItems list several methods read. Most path helpers build on
 * GetModulePath, which only yields a folder when the product key's default value names one, so
 * CheckUserProfile has to create the settings file before GetUserConfigFilePath or
 * CheckUserSettingPresent can report it. Every method except EncodeToUTF8 catches all exceptions,
 * writes them through LogManager and returns a fallback value instead of throwing.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Reflection;
using System.Xml;
using System.Security.AccessControl;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using calnoTo.Interface;



namespace calnoTo.Utility
{
    public class Utility
    {
        /// <summary>
        /// Fills the ref argument from Class.AppDataXml.GetAppDataPath and returns true only when
        /// that value is non-empty. Callers append file names to it directly, so it serves as a
        /// prefix and no separator is added here.
        /// </summary>
        public static bool GetAppDataPath(ref string appDataFolderPath)
        {
            string szLogMessage;
            StackFrame sFrame;
            string szClassName, szMethodName;
            int iErrorLine;

            try
            {
                // The caller's variable is assigned before the check, so after a false return it
                // may hold null or an empty string rather than its earlier value.
                appDataFolderPath = Class.AppDataXml.GetAppDataPath();
                if (!String.IsNullOrEmpty(appDataFolderPath))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Frame 1 is the caller of this method, so the logged line number is the call site
                // rather than the throwing line, and it is 0 when no debug symbols are available.
                // The message holds the exception text, that line, the method name, the fixed
                // class name and the exception source.
                sFrame = new StackFrame(1, true);
                szClassName = "Utility";
                iErrorLine = sFrame.GetFileLineNumber();
                szMethodName = MethodBase.GetCurrentMethod().Name;
                szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // Reached both when the lookup gave null or empty and after a logged exception, so
            // callers cannot tell the two apart.
            return false;
        }

        /// <summary>
        /// Returns true only when the app-data lookup succeeds and the settings file is present
        /// there. A failed lookup, a missing file and an exception all give false.
        /// </summary>
        public static bool CheckUserSettingPresent()
        {
            string szLogMessage;
            try
            {
                string szAppDataFolderPath = string.Empty;
                string szUserSettingPath = string.Empty;
                if (calnoTo.Utility.Utility.GetAppDataPath(ref szAppDataFolderPath))
                {
                    szUserSettingPath = string.Empty;
                    szUserSettingPath = szAppDataFolderPath;
                    // Plain string concatenation, so no separator is inserted between the folder
                    // and the file name.
                    szUserSettingPath += GlobalConstants.USER_SETTINGS_FILE;
                    if (File.Exists(szUserSettingPath))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return false;
        }

        /// <summary>
        /// Makes sure the per-user folder and settings file exist, seeding the file from the
        /// default copy in the install folder. It returns ERROR_FILE_DIR_CREATION only when folder
        /// creation fails. All other outcomes return 0, including a failed app-data lookup and any
        /// logged exception such as a missing default file.
        /// </summary>
        public static int CheckUserProfile()
        {
            try
            {
                string szAppDataFolderPath = string.Empty;
                if (calnoTo.Utility.Utility.GetAppDataPath(ref szAppDataFolderPath))
                {
                    string szUserAppFolderPath = string.Empty;
                    szUserAppFolderPath = szAppDataFolderPath;
                    string szUserSettingPath = szUserAppFolderPath + GlobalConstants.USER_SETTINGS_FILE;
                    if (!Directory.Exists(szUserAppFolderPath))
                    {
                        // Creation is confirmed through the returned DirectoryInfo. If it still
                        // does not report the folder, the method stops with the error code before
                        // any copy is attempted.
                        if (!Directory.CreateDirectory(szUserAppFolderPath, null).Exists)
                        {
                            return GlobalConstants.ERROR_FILE_DIR_CREATION;
                        }
                    }
                    if (!File.Exists(szUserSettingPath))
                    {
                        // The default file lives under the install folder, so an empty
                        // GetModulePath turns this into a path relative to the working directory.
                        // If the copy then fails, the exception is logged and 0 is returned.
                        string szUserSettingDefaultPath = calnoTo.Utility.Utility.GetModulePath() + GlobalConstants.USER_SETTINGS_PATH;
                        // The copy has to come before WriteWidgetItems, because that call is given
                        // the path of the new copy.
                        File.Copy(szUserSettingDefaultPath, szUserSettingPath, true);
                        Logic.OtherFunction.WriteWidgetItems(szUserSettingPath);
                    }
                    else
                    {
                        // When the settings file already exists it is left as it is, and
                        // WriteWidgetItems is not called for it.
                        string destFilePath = szUserAppFolderPath + GlobalConstants.USER_SETTINGS_FILE;
                        string szUserSettingDefaultPath = calnoTo.Utility.Utility.GetModulePath() + GlobalConstants.USER_SETTINGS_PATH;
                        if (!File.Exists(szUserSettingPath))
                        {
                            File.Copy(szUserSettingDefaultPath, destFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return 0;
        }

        /// <summary>
        /// Returns the full settings-file path only when both the per-user folder and the file
        /// already exist, and an empty string when either is missing. Unlike CheckUserProfile, it
        /// never creates anything.
        /// </summary>
        public static string GetUserConfigFilePath()
        {
            string szAppDataFolderPath = string.Empty;
            try
            {
                if (calnoTo.Utility.Utility.GetAppDataPath(ref szAppDataFolderPath))
                {
                    string szUserAppFolderPath = string.Empty;
                    szUserAppFolderPath = szAppDataFolderPath;
                    string szUserSettingPathTemp = szUserAppFolderPath + GlobalConstants.USER_SETTINGS_FILE;
                    if (!Directory.Exists(szUserAppFolderPath))
                    {
                        return string.Empty;
                    }
                    if (!File.Exists(szUserSettingPathTemp))
                    {
                        return string.Empty;
                    }
                    return szUserSettingPathTemp;
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // Reached when the app-data lookup reported failure or threw. What comes back is
            // whatever GetAppDataPath left in the variable, which on this path is null or empty.
            return szAppDataFolderPath;
        }

        /// <summary>
        /// Builds the install folder plus XML_CONFIG_FILE and returns it only if the file exists,
        /// otherwise an empty string. When GetModulePath is empty, File.Exists resolves the bare
        /// file name against the current working directory.
        /// </summary>
        public static string GetToolbarConfigFilePath()
        {
            string szConfigPath = string.Empty;
            try
            {
                szConfigPath = calnoTo.Utility.Utility.GetModulePath() + GlobalConstants.XML_CONFIG_FILE;
                if (!File.Exists(szConfigPath))
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return szConfigPath;
        }

        /// <summary>
        /// The activation path is the install folder, then MainObj.MetroExeName, then
        /// ACTIVATION_DLL_PATH, joined by concatenation. It is returned only if that file exists,
        /// otherwise an empty string.
        /// </summary>
        public static string GetActivationDllPath()
        {
            string szActivationPath = string.Empty;
            try
            {
                szActivationPath = GetModulePath() + GlobalVariables.MainObj.MetroExeName + GlobalConstants.ACTIVATION_DLL_PATH;
                if (!File.Exists(szActivationPath))
                {
                    // If building the path throws, for example because MainObj is null,
                    // szActivationPath is still empty and that is what the method returns.
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return szActivationPath;
        }

        /// <summary>
        /// Thin wrapper over GetBaseDirectoryPath. It returns the install folder with a trailing
        /// backslash, or an empty string, and every other path helper here prefixes its file names
        /// with this value.
        /// </summary>
        public static string GetModulePath()
        {
            try
            {
                return GetBaseDirectoryPath();
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the unnamed default value of the product key under HKEY_LOCAL_MACHINE and treats
        /// it as the install folder. A missing key, a null or empty value, or any exception gives
        /// an empty string.
        /// </summary>
        private static string GetBaseDirectoryPath()
        {
            try
            {
                RegistryKey rKey = Registry.LocalMachine;
                using RegistryKey reg = rKey.OpenSubKey(GlobalVariables.MainObj.ProductRegKey);
                if (reg != null)
                {
                    // GetValue("") reads the key's default value. A value that is not a string
                    // makes the cast throw InvalidCastException, which is logged, and the result
                    // is then empty.
                    string szInstallPath = (string)reg.GetValue("");
                    if (szInstallPath != null && szInstallPath.Length > 0)
                    {
                        // The value is trimmed and one backslash is appended, so a stored "
                        // X:\App " becomes "X:\App\". Callers rely on that trailing separator when
                        // they concatenate file names.
                        return szInstallPath.Trim() + "\\";
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return String.Empty;
        }

        /// <summary>
        /// Unlike the toolbar and activation helpers, this one does not check that the icon path
        /// exists, so it returns the concatenation even when GetModulePath is empty.
        /// </summary>
        public static string GetIconDirPath()
        {
            string szIconDirPath = string.Empty;
            try
            {
                szIconDirPath = GetModulePath() + GlobalConstants.ICON_FILE;
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return szIconDirPath;
        }

        /// <summary>
        /// Copies the status of the widget's web or executable part onto the display item, mapped
        /// through ConvertToItemStatus. It returns false for a null argument or a logged exception,
        /// and true otherwise.
        /// </summary>
        internal static bool SetItemState(ref IDisplayableWidgetItem displayWidget, Class.WidgetItem widgetItem)
        {
            try
            {
                if (displayWidget == null || widgetItem == null)
                {
                    return false;
                }
                // The mode comparison is case-sensitive here, unlike the ToUpper comparisons in
                // CheckInstalledWidget. A null ExecutionMode throws, the exception is logged, and
                // false is returned.
                if (widgetItem.ExecutionMode.Equals(GlobalConstants.WIDGETYPE_WEB))
                {
                    displayWidget.ItemStatus = ConvertToItemStatus(widgetItem.clsWidgetURL.Status);
                }
                else if (widgetItem.ExecutionMode.Equals(GlobalConstants.WIDGETYPE_EXEC))
                {
                    displayWidget.ItemStatus = ConvertToItemStatus(widgetItem.clsWidgetExe.Status);
                }
                // A mode that is neither web nor exec leaves ItemStatus unchanged but still
                // returns true.
                return true;
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return false;
        }

        /// <summary>
        /// Maps a status string to DockItemStatus, starting from STATUSINACTIVE. An unknown string
        /// keeps that default, and a null string throws inside the try, so it also ends as
        /// STATUSINACTIVE after logging.
        /// </summary>
        private static DockItemStatus ConvertToItemStatus(string status)
        {
            DockItemStatus dockItemStatus = DockItemStatus.STATUSINACTIVE;
            try
            {
                // These are separate if statements rather than an else-if chain. Every comparison
                // runs, and the last matching constant decides the result.
                if (status.Equals(GlobalConstants.WIDGESTATUS_ACTIVE))
                {
                    dockItemStatus = DockItemStatus.STATUSACTIVE;
                }
                if (status.Equals(GlobalConstants.WIDGESTATUS_INACTIVE))
                {
                    dockItemStatus = DockItemStatus.STATUSINACTIVE;
                }
                if (status.Equals(GlobalConstants.WIDGESTATUS_REMOVE))
                {
                    dockItemStatus = DockItemStatus.STATUSREMOVE;
                }
                if (status.Equals(GlobalConstants.WIDGESTATUS_NOREMOVE))
                {
                    dockItemStatus = DockItemStatus.STATUSNOREMOVE;
                }
                return dockItemStatus;
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return dockItemStatus;
        }

        /// <summary>
        /// Sets displayWidget.Enable from the user settings entry whose DbID equals the widget's
        /// ID. It returns true when the list is missing or a lookup happened, and false only after
        /// a logged exception, for example when appSetting is null.
        /// </summary>
        internal static bool InitializeWidgetItemFromUserSettings(AppSetting appSetting, IDisplayableWidgetItem displayWidget)
        {
            try
            {
                IList<Class.WidgetItemSetting> lstUserSettings = appSetting.UserSettingsXMLData.WidgetItemSettings;
                if (lstUserSettings != null)
                {
                    // Only entries whose Type is the enum's default value or executable are
                    // considered. FirstOrDefault takes the first such match, so a later duplicate
                    // with the same DbID is ignored.
                    Class.WidgetItemSetting objItemSettings = (from wi in lstUserSettings
                                              where ((wi.Type == default(Class.DockItemType) || wi.Type == Class.DockItemType.executable) && wi.DbID == displayWidget.ID)
                                              select wi).FirstOrDefault();
                    if (objItemSettings != null)
                    {
                        displayWidget.Enable = objItemSettings.Enable;
                    }
                    else
                    {
                        // A widget with no matching settings entry is disabled rather than left
                        // with its previous value.
                        displayWidget.Enable = false;
                    }
                }
                // With a null settings list this line is reached without touching Enable, so the
                // display item keeps whatever value it had.
                return true;
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return false;
        }

        /// <summary>
        /// Passes the path to EncryptionUtil.EncryptFile. It returns true whether or not that call
        /// throws, so a failure shows up only in the log.
        /// </summary>
        public static bool EncryptXmlFile(string filePath)
        {
            try
            {
                EncryptionUtil.EncryptFile(filePath);
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return true;
        }

        

        /// <summary>
        /// Returns 1 when some exec-mode item in the loaded configuration has this ID, a download
        /// status equal to CURRENTDOWNLOADSTATUS_INSTALLED and UninstallStatus false, and returns 0
        /// otherwise.
        /// </summary>
        public static int CheckInstalledWidget(double dbID)
        {
            int retVal = 0;
            try
            {
                foreach (Class.WidgetItem widgetItem in GlobalVariables.MainObj.AppSetting.XMLConfigFileData.WidgetItems)
                {
                    // Mode and status are compared case-insensitively by upper-casing both sides.
                    // The ID is a double and is compared for exact equality.
                    if (widgetItem.ExecutionMode.ToUpper().Equals(GlobalConstants.WIDGETYPE_EXEC.ToUpper()) && widgetItem.ID == dbID)
                    {
                        // An exec item with the right ID that is not installed does not end the
                        // loop, so a later item with the same ID can still give 1.
                        if (widgetItem.clsWidgetExe.CurrentDownloadStatus.ToUpper().Equals(GlobalConstants.CURRENTDOWNLOADSTATUS_INSTALLED.ToUpper()) && !widgetItem.clsWidgetExe.UninstallStatus)
                        {
                            retVal = 1;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return retVal;
        }

        /// <summary>
        /// Starts from 1 and changes to 0 only when the first configuration item carrying this ID
        /// has the remove status. An ID that is not found, or an exception, leaves 1.
        /// </summary>
        public static int CheckRemovedWidget(double dbID)
        {
            int retVal = 1;
            try
            {
                foreach (Class.WidgetItem widgetItem in GlobalVariables.MainObj.AppSetting.XMLConfigFileData.WidgetItems)
                {
                    // Every branch below breaks, so only the first item with a matching ID is
                    // examined, and duplicates after it never count.
                    if (widgetItem.ID == dbID)
                    {
                        if (widgetItem.ExecutionMode.ToUpper().Equals(GlobalConstants.WIDGETYPE_EXEC.ToUpper()) && widgetItem.ID == dbID)
                        {
                            // For exec items, the executable part's status is compared
                            // case-insensitively with WIDGESTATUS_REMOVE.
                            if (!widgetItem.clsWidgetExe.Status.ToUpper().Equals(GlobalConstants.WIDGESTATUS_REMOVE.ToUpper()))
                            {
                                break;
                            }
                            retVal = 0;
                            break;
                        }
                        else
                        {
                            // For any other mode, 0 is returned only when the item is web mode and
                            // its URL part's status equals WIDGESTATUS_REMOVE, compared
                            // case-insensitively. A mode that is neither exec nor web therefore
                            // gives 1.
                            if (!(widgetItem.ExecutionMode.ToUpper().Equals(GlobalConstants.WIDGETYPE_WEB.ToUpper()) && widgetItem.clsWidgetURL.Status.ToUpper().Equals(GlobalConstants.WIDGESTATUS_REMOVE.ToUpper())))
                            {
                                break;
                            }
                            retVal = 0;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return retVal;
        }

        /// <summary>
        /// Returns 1 when any configuration item with this ID has IsHidden set, otherwise 0. Items
        /// with the ID but the flag cleared do not stop the scan.
        /// </summary>
        public static int IsWidgetHidden(double dbID)
        {
            int retVal = 0;
            try
            {
                foreach (Class.WidgetItem widgetItem in GlobalVariables.MainObj.AppSetting.XMLConfigFileData.WidgetItems)
                {
                    if (widgetItem.ID == dbID && widgetItem.IsHidden)
                    {
                        retVal = 1;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return retVal;
        }

        /// <summary>
        /// Same scan as IsWidgetHidden, but tests IsDragable. It returns 1 on the first item with
        /// this ID and the flag set, otherwise 0, and 0 after a logged exception.
        /// </summary>
        public static int CheckDragableWidget(double dbID)
        {
            int retVal = 0;
            try
            {
                foreach (Class.WidgetItem widgetItem in GlobalVariables.MainObj.AppSetting.XMLConfigFileData.WidgetItems)
                {
                    if (widgetItem.ID == dbID && widgetItem.IsDragable)
                    {
                        retVal = 1;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return retVal;
        }

        /// <summary>
        /// Deletes the per-user settings file if GetUserConfigFilePath finds it. IsNullOrEmpty
        /// covers both the empty result for a missing file and the null that path can yield when
        /// the app-data lookup fails.
        /// </summary>
        public static void DeleteUserConfigFile()
        {
            try
            {
                string szUserConfigPath = calnoTo.Utility.Utility.GetUserConfigFilePath();
                if (!String.IsNullOrEmpty(szUserConfigPath))
                {
                    File.Delete(szUserConfigPath);
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        /// <summary>
        /// Adds or removes the launch-at-logon entry under the Windows Run key. The value name is
        /// MainObj.SdExeFullName, and the data is the full executable path in the install folder.
        /// It always returns 1, even after a logged exception.
        /// </summary>
        public static int RunStartAtStartup(bool bStartup)
        {
            RegistryKey rKey;
            RegistryKey pKey = null;
            string szSDPath;

            try
            {
                // ForAllUser selects HKEY_LOCAL_MACHINE, which affects every user, otherwise
                // HKEY_CURRENT_USER. CreateSubKey opens the Run key, or creates it if it is
                // absent, with write access.
                if (GlobalVariables.MainObj.ForAllUser)
                {
                    rKey = Registry.LocalMachine;
                    pKey = rKey.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                else
                {
                    rKey = Registry.CurrentUser;
                    pKey = rKey.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                if (bStartup)
                {
                    string sdFile = GlobalVariables.MainObj.SdExeName;
                    // Every ".exe" in the configured name is removed case-sensitively and one is
                    // appended again, so "tool.exe" and "tool" both become "tool.exe".
                    sdFile = sdFile.Replace(".exe", string.Empty);
                    szSDPath = calnoTo.Utility.Utility.GetModulePath();
                    pKey.SetValue(GlobalVariables.MainObj.SdExeFullName, szSDPath + sdFile + ".exe");
                    pKey.Close();
                }
                else
                {
                    // RegistryKey.DeleteValue throws ArgumentException when the value does not
                    // exist. That exception is caught and logged, and the method still returns 1.
                    pKey.DeleteValue(GlobalVariables.MainObj.SdExeFullName);
                    pKey.Close();
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            finally
            {
                // The finally block closes the key on every path, including when SetValue or
                // DeleteValue threw before the Close calls in the try.
                if (pKey != null)
                {
                    pKey.Close();
                }
            }
            return 1;
        }

        /// <summary>
        /// Decides the install scope from an InstallationDate value under the product key. When the
        /// key exists in HKEY_LOCAL_MACHINE, the result is true only if that value is non-empty.
        /// </summary>
        public static bool CheckApplicationInstalledforAllUser()
        {
            bool bRetVal = true;
            try
            {
                RegistryKey rKey = Registry.LocalMachine;
                RegistryKey reg = rKey.OpenSubKey(GlobalVariables.MainObj.ProductRegKey);
                if (reg != null)
                {
                    // A non-string InstallationDate makes the cast throw before bRetVal changes.
                    // The exception is logged and true is returned.
                    string szInstallDate = (string)reg.GetValue("InstallationDate");
                    reg.Close();
                    if (szInstallDate != null && szInstallDate.Length > 0)
                    {
                        bRetVal = true;
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
                else
                {
                    // Reached only when HKEY_LOCAL_MACHINE has no product key. Here the logic is
                    // reversed: a non-empty InstallationDate under HKEY_CURRENT_USER gives false,
                    // and a missing or empty one gives true.
                    rKey = Registry.CurrentUser;
                    reg = rKey.OpenSubKey(GlobalVariables.MainObj.ProductRegKey);
                    if (reg != null)
                    {
                        string szInstallDate = (string)reg.GetValue("InstallationDate");
                        reg.Close();
                        if (szInstallDate != null && szInstallDate.Length > 0)
                        {
                            bRetVal = false;
                        }
                        else
                        {
                            bRetVal = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // When neither hive has the product key, the initial true is returned.
            return bRetVal;
        }

        /// <summary>
        /// Widens each byte to the char with the same code, 0 to 255. For example, bytes 0x48 0xE9
        /// give "H" followed by U+00E9. A null array throws inside the try, the exception is
        /// logged, and an empty string is returned.
        /// </summary>
        public static string StringFromBytes(byte[] arr)
        {
            string str = string.Empty;
            try
            {
                char[] val = new char[arr.Length];
                for (int i = 0; i < val.Length; i++)
                {
                    val[i] = (char)arr[i];
                }
                str = new string(val);
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return str;
        }

        /// <summary>
        /// Reverse of StringFromBytes: each char is cast to byte, keeping only its low 8 bits.
        /// U+00E9 gives 0xE9, while U+0141 gives 0x41. A null string is logged and null is
        /// returned.
        /// </summary>
        public static byte[] BytesToString(string str)
        {
            byte[] arr = null;
            try
            {
                arr = new byte[str.Length];
                char[] val = str.ToCharArray();
                for (int i = 0; i < val.Length; i++)
                {
                    arr[i] = (byte)val[i];
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return arr;
        }

        /// <summary>
        /// Parses an XML string into InputUserData records. It returns null for a null or empty
        /// string and for XML that fails to load, and a list, possibly empty, once the document has
        /// loaded.
        /// </summary>
        public static List<Class.InputUserData> GetUserSubscriptions(string str)
        {
            List<Class.InputUserData> lstUserSubscription = null;
            try
            {
                if (!String.IsNullOrEmpty(str))
                {
                    XmlDocument doc = new XmlDocument();
                    // With XmlResolver set to null, external DTDs and entities that the document
                    // refers to are not fetched while loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(str);
                    // The path is relative to the document node, so the root element must be
                    // ArrayOfInputUserData. Records under any other root are not found, and an
                    // empty list results.
                    XmlNodeList nodeList = doc.SelectNodes("ArrayOfInputUserData/InputUserData");
                    if (nodeList != null)
                    {
                        lstUserSubscription = new List<Class.InputUserData>();
                        foreach (XmlNode xn in nodeList)
                        {
                            // An InputUserData element with no child nodes produces no record, so
                            // the list can be shorter than the node list.
                            if (xn.HasChildNodes)
                            {
                                Class.InputUserData userData = new Class.InputUserData();
                                // Each child element is looked up by name. A missing element gives
                                // an empty string instead of throwing, so partial records are
                                // still added.
                                userData.StatusCode = xn["StatusCode"] == null ? string.Empty : xn["StatusCode"].InnerText;
                                userData.StatusMsg = xn["StatusMessage"] == null ? string.Empty : xn["StatusMessage"].InnerText;
                                userData.ProductName = xn["ProductName"] == null ? string.Empty : xn["ProductName"].InnerText;
                                userData.AccessCode = xn["AccessCode"] == null ? string.Empty : xn["AccessCode"].InnerText;
                                lstUserSubscription.Add(userData);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return lstUserSubscription;
        }

        /// <summary>
        /// Escapes text in a quoted-printable style. ASCII characters other than '=' pass through
        /// unchanged, and every other character becomes its UTF-8 bytes, each written as "=" plus
        /// uppercase hex. DecodeFromUTF8 reverses this format.
        /// </summary>
        public static string EncodeToUTF8(string szSource)
        {
            ushort c;
            string sResult = string.Empty, sDivide = string.Empty;

            // This method has no try block, so a null szSource throws NullReferenceException to
            // the caller instead of being logged.
            int lSrcLen = szSource.Length;

            for (int i = 0; i < lSrcLen; i++)
            {
                byte c1, c2, c3, c4, c5, c6;
                c = szSource[i];
                // '=' is escaped as "=3D", since 0x3D is its code, so a literal '=' cannot be
                // mistaken for the start of an escape when decoding.
                if (c == '=')
                {
                    sDivide = String.Format("={0:X}", c);
                    sResult += sDivide;
                }
                else if (c < 0x80)
                {
                    // Characters below 0x80 are single-byte in UTF-8 and are appended as they are.
                    sResult += szSource[i];
                }
                else if (c < 0x800)
                {
                    // Two-byte form: 110xxxxx then 10xxxxxx. For U+00E9, 0xE9 / 0x40 = 3 gives
                    // 0xC3 and 0xE9 % 0x40 = 0x29 gives 0xA9, producing "=C3=A9". Both bytes are
                    // at least 0x80, so {0:X} always prints two digits.
                    c1 = (byte)(0xC0 | c / 0x40);
                    c2 = (byte)(0x80 | c % 0x40);
                    sDivide = String.Format("={0:X}={1:X}", c1, c2);
                    sResult += sDivide;
                }
                else if (c < 0x10000)
                {
                    // Three-byte form: 1110xxxx 10xxxxxx 10xxxxxx. For U+20AC, 0x20AC / 0x1000 = 2
                    // gives 0xE2, (0x20AC / 0x40) % 0x40 = 2 gives 0x82, and 0x20AC % 0x40 = 0x2C
                    // gives 0xAC, producing "=E2=82=AC". Each surrogate half of a pair is encoded
                    // this way on its own.
                    c1 = (byte)(0xE0 | c / 0x1000);
                    c2 = (byte)(0x80 | c / 0x40 % 0x40);
                    c3 = (byte)(0x80 | c % 0x40);
                    sDivide = String.Format("={0:X}={1:X}={2:X}", c1, c2, c3);
                    sResult += sDivide;
                }
                else if (c < 0x200000)
                {
                    c1 = (byte)(0xF0 | c / 0x40000);
                    c2 = (byte)(0x80 | c / 0x1000 % 0x40);
                    c3 = (byte)(0x80 | c / 0x40 % 0x40);
                    c4 = (byte)(0x80 | c % 0x40);
                    sDivide = String.Format("={0:X}={1:X}={2:X}={3:X}", c1, c2, c3, c4);
                    sResult += sDivide;

                }
                else if (c < 0x4000000)
                {
                    c1 = (byte)(0xF8 | c / 0x1000000);
                    c2 = (byte)(0x80 | c / 0x40000 % 0x40);
                    c3 = (byte)(0x80 | c / 0x1000 % 0x40);
                    c4 = (byte)(0x80 | c / 0x40 % 0x40);
                    c5 = (byte)(0x80 | c % 0x40);
                    sDivide = String.Format("={0:X}={1:X}={2:X}={3:X}={4:X}", c1, c2, c3, c4, c5);
                    sResult += sDivide;
                }
                else if (c < 0x80000000)
                {
                    c1 = (byte)(0xFC | c / 0x40000000);
                    c2 = (byte)(0x80 | c / 0x1000000 % 0x40);
                    c3 = (byte)(0x80 | c / 0x40000 % 0x40);
                    c4 = (byte)(0x80 | c / 0x1000 % 0x40);
                    c5 = (byte)(0x80 | c / 0x40 % 0x40);
                    c6 = (byte)(0x80 | c % 0x40);
                    sDivide = String.Format("={0:X}={1:X}={2:X}={3:X}={4:X}={5:X}", c1, c2, c3, c4, c5, c6);
                    sResult += sDivide;
                }

            }
            return sResult;
        }

        /// <summary>
        /// Combines two hex digit characters into one byte, with ch1 as the high nibble and ch2 as
        /// the low. Only '0' to '9' and uppercase 'A' to 'F' are recognised; any other character,
        /// lowercase letters included, adds 0 for its nibble.
        /// </summary>
        public static byte MakeByte(char ch1, char ch2)
        {
            // 将两个ASCII码转换成一个Hex码
            byte chByte = 0;
            try
            {
                byte chHigh, chLow;
                chLow = 0; chHigh = 0;
                // The low nibble is looked up first. The order does not matter, because the two
                // switches fill separate variables that are combined only at the end.
                switch (ch2)
                {
                    case '0':
                        {
                            chLow = 0;
                            break;
                        }
                    case '1':
                        {
                            chLow = 0x01;
                            break;
                        }
                    case '2':
                        {
                            chLow = 0x02;
                            break;
                        }
                    case '3':
                        {
                            chLow = 0x03;
                            break;
                        }
                    case '4':
                        {
                            chLow = 0x04;
                            break;
                        }
                    case '5':
                        {
                            chLow = 0x05;
                            break;
                        }
                    case '6':
                        {
                            chLow = 0x06;
                            break;
                        }
                    case '7':
                        {
                            chLow = 0x07;
                            break;
                        }
                    case '8':
                        {
                            chLow = 0x08;
                            break;
                        }
                    case '9':
                        {
                            chLow = 0x09;
                            break;
                        }
                    case 'A':
                        {
                            chLow = 0x0a;
                            break;
                        }
                    case 'B':
                        {
                            chLow = 0x0b;
                            break;
                        }
                    case 'C':
                        {
                            chLow = 0x0c;
                            break;
                        }
                    case 'D':
                        {
                            chLow = 0x0d;
                            break;
                        }
                    case 'E':
                        {
                            chLow = 0x0e;
                            break;
                        }
                    case 'F':
                        {
                            chLow = 0x0f;
                            break;
                        }
                }
                switch (ch1)
                {
                    case '0':
                        {
                            chHigh = 0x00;
                            break;
                        }
                    case '1':
                        {
                            chHigh = 0x10;
                            break;
                        }
                    case '2':
                        {
                            chHigh = 0x20;
                            break;
                        }
                    case '3':
                        {
                            chHigh = 0x30;
                            break;
                        }
                    case '4':
                        {
                            chHigh = 0x40;
                            break;
                        }
                    case '5':
                        {
                            chHigh = 0x50;
                            break;
                        }
                    case '6':
                        {
                            chHigh = 0x60;
                            break;
                        }
                    case '7':
                        {
                            chHigh = 0x70;
                            break;
                        }
                    case '8':
                        {
                            chHigh = 0x80;
                            break;
                        }
                    case '9':
                        {
                            chHigh = 0x90;
                            break;
                        }
                    case 'A':
                        {
                            chHigh = 0xa0;
                            break;
                        }
                    case 'B':
                        {
                            chHigh = 0xb0;
                            break;
                        }
                    case 'C':
                        {
                            chHigh = 0xc0;
                            break;
                        }
                    case 'D':
                        {
                            chHigh = 0xd0;
                            break;
                        }
                    case 'E':
                        {
                            chHigh = 0xe0;
                            break;
                        }
                    case 'F':
                        {
                            chHigh = 0xf0;
                            break;
                        }
                }
                // The nibbles occupy disjoint bits, so OR joins them: MakeByte('C', '3') is 0xC0 |
                // 0x03 = 0xC3.
                chByte = (byte)(chLow | chHigh);
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return chByte;
        }

        /// <summary>
        /// Reverses EncodeToUTF8. Each "=XX" group is read as a UTF-8 lead byte, and the
        /// continuation groups that follow are read at fixed offsets; every other character is
        /// copied as it is. A null input is logged, and an empty string is returned.
        /// </summary>
        public static string DecodeFromUTF8(string szSource)
        {
            string sResult = string.Empty;

            try
            {
                int lSrcLen = szSource.Length;

                for (int i = 0; i < lSrcLen; i++)
                {
                    ushort c = szSource[i];
                    // An escape is always '=' followed by two hex digits. Further bytes of the
                    // same character sit three characters apart, at i+4, i+7 and so on, and the
                    // '=' between them is not checked.
                    if (c == '=')
                    {
                        // There must be at least two characters after '='. A truncated escape ends
                        // decoding, and the rest of the input is dropped rather than copied.
                        if (i >= (lSrcLen - 2))
                            break;
                        byte byte1, byte2, byte3, byte4, byte5, byte6;
                        byte1 = Utility.MakeByte(szSource[i + 1], szSource[i + 2]);
                        // A single-byte escape, such as "=3D" for '=', yields that character, and
                        // i skips the two hex digits. A lead byte of 0x7F, or of 0x80 to 0xBF,
                        // matches no branch, so only the '=' is dropped and the following
                        // characters are copied as they stand.
                        if (byte1 < 0x7F)
                        {
                            sResult += ((char)(byte1));
                            i += 2;
                        }
                        else if (byte1 >= 0xC0 && byte1 <= 0xDF)
                        {
                            // Trace for "=C3=A9": 0xC3 - 0xC0 = 3, 3 * 0x40 = 0xC0, and 0xA9 -
                            // 0x80 = 0x29, giving 0xE9, which is U+00E9. Advancing i by 5 plus the
                            // loop's increment moves just past the sixth character.
                            if (i >= (lSrcLen - 5))
                                break;
                            byte2 = Utility.MakeByte(szSource[i + 4], szSource[i + 5]);
                            sResult += ((char)((byte1 - 0xC0) * 0x40 + (byte2 - 0x80)));
                            i += 5;
                        }
                        else if (byte1 >= 0xE0 && byte1 <= 0xEF)
                        {
                            // Trace for "=E2=82=AC": 2 * 0x1000 + 2 * 0x40 + 0x2C = 0x20AC. The
                            // bound check requires all nine characters of the group to be present
                            // before any index is read.
                            if (i >= (lSrcLen - 8))
                                break;
                            byte2 = Utility.MakeByte(szSource[i + 4], szSource[i + 5]);
                            byte3 = Utility.MakeByte(szSource[i + 7], szSource[i + 8]);
                            sResult += ((char)((byte1 - 0xE0) * 0x1000 + (byte2 - 0x80) * 0x40 + (byte3 - 0x80)));
                            i += 8;
                        }
                        else if (byte1 >= 0xF0 && byte1 <= 0xF7)
                        {
                            // The longer forms follow the same pattern. Each extra continuation
                            // byte adds 6 bits and three characters, so both the bound and the
                            // skip grow by 3: 11 for four bytes, 14 for five and 17 for six.
                            if (i >= (lSrcLen - 11))
                                break;
                            byte2 = Utility.MakeByte(szSource[i + 4], szSource[i + 5]);
                            byte3 = Utility.MakeByte(szSource[i + 7], szSource[i + 8]);
                            byte4 = Utility.MakeByte(szSource[i + 10], szSource[i + 11]);
                            sResult += ((char)((byte1 - 0xF0) * 0x40000 + (byte2 - 0x80) * 0x1000 + (byte3 - 0x80) * 0x40 + (byte4 - 0x80)));
                            i += 11;
                        }
                        else if (byte1 >= 0xF8 && byte1 <= 0xFB)
                        {
                            if (i >= (lSrcLen - 14))
                                break;
                            byte2 = Utility.MakeByte(szSource[i + 4], szSource[i + 5]);
                            byte3 = Utility.MakeByte(szSource[i + 7], szSource[i + 8]);
                            byte4 = Utility.MakeByte(szSource[i + 10], szSource[i + 11]);
                            byte5 = Utility.MakeByte(szSource[i + 13], szSource[i + 14]);
                            sResult += ((char)((byte1 - 0xF8) * 0x1000000 + (byte2 - 0x80) * 0x40000 + (byte3 - 0x80) * 0x1000 + (byte4 - 0x80) * 0x40 + (byte5 - 0x80)));
                            i += 14;
                        }
                        else if (byte1 >= 0xFC && byte1 <= 0xFD)
                        {
                            if (i >= (lSrcLen - 17))
                                break;
                            byte2 = Utility.MakeByte(szSource[i + 4], szSource[i + 5]);
                            byte3 = Utility.MakeByte(szSource[i + 7], szSource[i + 8]);
                            byte4 = Utility.MakeByte(szSource[i + 10], szSource[i + 11]);
                            byte5 = Utility.MakeByte(szSource[i + 13], szSource[i + 14]);
                            byte6 = Utility.MakeByte(szSource[i + 16], szSource[i + 17]);
                            sResult += ((char)((byte1 - 0xFC) * 0x40000000 + (byte2 - 0x80) * 0x1000000 + (byte3 - 0x80) * 0x40000 + (byte4 - 0x80) * 0x1000 + (byte5 - 0x80) * 0x40 + (byte6 - 0x80)));
                            i += 17;
                        }
                    }
                    else
                    {
                        // Characters outside an escape, including raw non-ASCII text, are copied
                        // unchanged, so decoding input that was never escaped returns it as it
                        // was.
                        sResult += ((char)(c));
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Utility";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return sResult;
        }

    }
}
