/*
 * Loads the program's settings and turns the configured toolbar widgets into display items. The
 * constructor gives every Config.ini-backed name an empty value, and ReadIniFile may later
 * overwrite them. Initialize runs three loads in a fixed order: the toolbar config, then the user
 * settings, then the skin settings. It stops with false at the first one that fails. After all
 * three succeed, it wraps each toolbar widget in a display item chosen by its execution mode and
 * adds that item to DisplayWidgetManager. Both methods log exceptions instead of throwing them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using calnoTo.Class;
using calnoTo.Utility;

namespace calnoTo.Logic
{
    /// <summary>
    /// The program's shared state, reached through GlobalVariables.MainObj: what Config.ini names,
    /// the loaded settings, the user's contact details and the widgets the preferences show.
    /// </summary>
    public class Main
    {
        public Main()
        {
            // Both helpers are created here, so Initialize can call them straight away without
            // null checks.
            this.AppSetting = new AppSetting();
            this.DisplayWidgetManager = new DisplayWidgetManager();
            // These six names start empty rather than null, so a missing Config.ini or a missing
            // key leaves an empty string. The contact properties (Salutation, FirstName and the
            // rest) stay null until something sets them.
            this.ProductName = this.ProductRegKey = this.SdExeName = this.SdExeFullName = string.Empty;
            this.MetroExeName = this.ModernUiMutex = string.Empty;
        }

        #region Properties
        public AppSetting AppSetting { get; set; }
        public DisplayWidgetManager DisplayWidgetManager { get; set; }
        public bool SDRegistered { get; set; }
        public bool ForAllUser { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EMailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string ProductName { get; set; }
        public string ProductRegKey { get; set; }
        public string SdExeName { get; set; }
        public string SdExeFullName { get; set; }
        public string MetroExeName { get; set; }
        public string ModernUiMutex { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the toolbar config, the user settings (copied from the default on first run) and
        /// the skin settings, then builds one display item per toolbar widget. Returns false, after
        /// logging, when a settings file cannot be loaded.
        /// </summary>
        public bool Initialize()
        {
            try
            {
                if (!this.AppSetting.Initialize())
                {
                    LogManager.WriteToFile("Toolbar config could not be loaded", LOG_TYPE.LOG_TYPE_ERROR);
                    return false;
                }
                // Runs after the toolbar config has loaded and before the user settings are read,
                // so anything it prepares in the user profile is in place for
                // InitializeUserSettings.
                Utility.Utility.CheckUserProfile();
                if (!this.AppSetting.InitializeUserSettings())
                {
                    LogManager.WriteToFile("User settings could not be loaded", LOG_TYPE.LOG_TYPE_ERROR);
                    return false;
                }
                if (!this.AppSetting.InitializeSkinSettings())
                {
                    LogManager.WriteToFile("Skin settings could not be loaded", LOG_TYPE.LOG_TYPE_ERROR);
                    return false;
                }
                // Set only when all three loads succeed; after an early return false, ForAllUser
                // keeps whatever value it had before.
                this.ForAllUser = Utility.Utility.CheckApplicationInstalledforAllUser();

                foreach (WidgetItem widgetItem in this.AppSetting.XMLConfigFileData.WidgetItems)
                {
                    Interface.IDisplayableWidgetItem displayWidget;
                    // The mode is compared with case-sensitive string Equals. A mode that matches
                    // none of the three constants skips the widget at the continue below. A null
                    // ExecutionMode throws, and the catch turns that into a logged false.
                    if (widgetItem.ExecutionMode.Equals(GlobalConstants.WIDGETYPE_EXEC))
                    {
                        displayWidget = new DisplayExecuableWidgetItem();
                        displayWidget.ItemType = DockItemType.executable;
                    }
                    else if (widgetItem.ExecutionMode.Equals(GlobalConstants.WIDGETYPE_WEB))
                    {
                        displayWidget = new DisplayUrlWidgetItem();
                        displayWidget.ItemType = DockItemType.webbuddy;
                    }
                    else if (widgetItem.ExecutionMode.Equals(GlobalConstants.WIDGETYPE_STATIC))
                    {
                        displayWidget = new DisplayStaticWidget();
                        displayWidget.ItemType = DockItemType.predefine;
                    }
                    else
                    {
                        continue;
                    }
                    displayWidget.ID = (int)widgetItem.ID;
                    displayWidget.Name = widgetItem.Name;
                    displayWidget.Icon = widgetItem.Iconfile;
                    // The directory and the file name are joined with no separator added, so
                    // "Icons\" plus "a.png" gives "Icons\a.png".
                    displayWidget.IconPath = Utility.Utility.GetIconDirPath() + widgetItem.Iconfile;
                    displayWidget.WidgetItem = widgetItem;
                    displayWidget.IsWidgetHidden = widgetItem.IsHidden;
                    // Passed by ref, so the next two calls and AddItem use whatever item
                    // SetItemState leaves in displayWidget.
                    Utility.Utility.SetItemState(ref displayWidget, widgetItem);
                    // Runs after the values from the config are copied in above, so anything it
                    // sets from the user settings replaces them.
                    Utility.Utility.InitializeWidgetItemFromUserSettings(this.AppSetting, displayWidget);
                    this.DisplayWidgetManager.AddItem(displayWidget);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Frame 1 is the caller of Initialize, so the logged line number belongs to that
                // call site and not to the line that threw. It is 0 when no symbol file is
                // present.
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Main";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // Reached only after an exception has been caught and logged.
            return false;
        }

        /// <summary>
        /// Reads the key=value lines of Config.ini, which lies beside the running program. Section
        /// lines and unknown keys are skipped; a missing file is logged and leaves the values empty.
        /// </summary>
        public void ReadIniFile()
        {
            try
            {
                // TrimEnd removes the trailing separator that BaseDirectory normally carries, so
                // the joined path depends on GlobalConstants.INI_FILE starting with its own
                // separator.
                string szIniPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + GlobalConstants.INI_FILE;
                if (!File.Exists(szIniPath))
                {
                    LogManager.WriteToFile("Config file not found: " + szIniPath, LOG_TYPE.LOG_TYPE_ERROR);
                    return;
                }
                foreach (string szLine in File.ReadAllLines(szIniPath))
                {
                    int iSeparator = szLine.IndexOf('=');
                    // An IndexOf of -1 (no '=') or 0 (an empty key) skips the line, and so does
                    // any line that starts with "[" after leading spaces. A line such as
                    // ";ProductName=x" passes this test, but its key matches no case below, so it
                    // is ignored.
                    if (iSeparator <= 0 || szLine.TrimStart().StartsWith("["))
                    {
                        continue;
                    }
                    // The line is split at the first '=', so "  SdExeName = a=b " gives the key
                    // "SdExeName" and the value "a=b".
                    string szValue = szLine.Substring(iSeparator + 1).Trim();
                    // Keys are matched case-sensitively. When a key appears more than once, the
                    // last line wins.
                    switch (szLine.Substring(0, iSeparator).Trim())
                    {
                        case "ProductName":
                            this.ProductName = szValue;
                            break;
                        case "ProductRegKey":
                            this.ProductRegKey = szValue;
                            break;
                        case "SdExeName":
                            this.SdExeName = szValue;
                            break;
                        case "SdExeFullName":
                            this.SdExeFullName = szValue;
                            break;
                        case "MetroExeName":
                            this.MetroExeName = szValue;
                            break;
                        case "ModernUiMutex":
                            this.ModernUiMutex = szValue;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Values assigned before the exception keep their new contents; the rest keep what
                // they had.
                StackFrame sFrame = new StackFrame(1, true);
                string szClassName = "Main";
                int iErrorLine = sFrame.GetFileLineNumber();
                string szMethodName = MethodBase.GetCurrentMethod().Name;
                string szLogMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iErrorLine.ToString(), szMethodName, szClassName, ex.Source);
                LogManager.WriteToFile(szLogMessage, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }
        #endregion
    }
}
