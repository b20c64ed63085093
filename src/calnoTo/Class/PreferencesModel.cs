/*
 * Builds a preferences view model from global application settings and the shared widget manager,
 * then writes the user's edits back to two encrypted XML files. OnInitialize fills the flat
 * properties and three widget lists in a fixed order, and each of its steps logs and swallows its
 * own exceptions. SavePreferenceData decrypts the toolbar and user config files, writes the flat
 * settings, and for widget nodes updates only those whose ids appear in the lists built during
 * initialization, so initialization has to run before saving. The fill steps also set IsActive on
 * the shared widget objects, so later steps overwrite values set by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using calnoTo.Interface;
using calnoTo.Utility;
using System.Reflection;
using System.Diagnostics;
using System.Xml;
using Microsoft.Win32;

namespace calnoTo.Class
{
    public class PreferencesModel : IPreferences, IGeneralPreference, IAppearancePreference, IComponentsPreference, ISkinChooserPreferences, IActivationPreference
    {
        /// <summary>
        /// Only StartAtStartUp is set here; every other property keeps its default (false, 0 or
        /// null) until OnInitialize copies values in.
        /// </summary>
        public PreferencesModel()
        {
            StartAtStartUp = false;
        }

        #region - Interface Variable Initializatiion -

         #region - IGeneralPreference (General Tab) -
        public bool AutomaticUpdate { get; set; }
        /// <summary>
        /// Read from user settings; on save it selects which one of the daily, monthly or atstartup
        /// child nodes is set to yes.
        /// </summary>
        public AutomaticUpdateCheck AutomaticUpdateCheck { get; set; }
        public bool StartAtStartUp { get; set; }
        /// <summary>
        /// Not written back by either save method.
        /// </summary>
        public bool WinStartAtStartUp { get; set; }
        public bool AutomaticMsgFlash { get; set; }
        public bool SetSelritecUrlAsHomePage { get; set; }
        public bool SetSelritecUrlAsDefaultWebBrowser { get; set; }
        #endregion

        #region - IAppearancePreference (Appearance Tab) -
        public string ActiveTabletSkin { get; set; }
        /// <summary>
        /// Null until InitializeAppearanceData finds at least one skin item; it stays null when the
        /// skin config or its item list is null.
        /// </summary>
        public IList<string> ActiveTabletSkinList { get; set; }
        public string HeaderText { get; set; }
        public string ContentText { get; set; }
        /// <summary>
        /// Widgets for the General tab, built by FillListControlWithWidgets; on save each entry's
        /// Enable decides the enable node of the user config widget with the same id.
        /// </summary>
        public IList<DisplayableWidgetItem> DisplayableWidgetItems { get; set; }
        /// <summary>
        /// Copied from the user settings Transparency value; SaveUserConfigXmlData does not write
        /// it back.
        /// </summary>
        public int PrevTransparency { get; set; }
        #endregion

        #region - ISkinChooserPreferences Skin Chooser Tab-
        /// <summary>
        /// Saved as its decimal string in the SkinType node, so 2 becomes "2".
        /// </summary>
        public int ActiveSkinType { get; set; }
        #endregion

        #region - IActivationPreference  (Activation)-
        /// <summary>
        /// Copied from the main object's registration flag; none of the activation fields are
        /// written by the save methods.
        /// </summary>
        public bool IsActivated { get; set; }
        public string AccessCode { get; set; }
        public string PreActAccessCode { get; set; }
        public string Saluation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        #endregion

        #region - ISetHomePage & ISetDefaultSearchProvider- (Home Page Tab)
        /// <summary>
        /// Copied from user settings and written back as yes or no under the MakeHomePage and
        /// MakeDefaultSearchEngine nodes, but only when those nodes exist.
        /// </summary>
        public bool MakeHomePage { get; set; }
        public bool MakeDefaultSearchEngine { get; set; }
        public bool IEHomePage { get; set; }
        public bool MozillaHomePage { get; set; }
        public bool ChromeHomePage { get; set; }
        public bool IEDefaultSearchEngine { get; set; }
        public bool MozillaDefaultSearchEngine { get; set; }
        public bool ChromeDefaultSearchEngine { get; set; }
        #endregion

         #region - IComponentsPreferences - (Components Tab)

        /// <summary>
        /// Executables for the Components tab; SaveToolbarXmlData matches these by id against the
        /// toolbar config widget items.
        /// </summary>
        public IList<DisplayableWidgetItem> RunComponentsAtStartUp { get; set; }
        /// <summary>
        /// Components flagged as do-not-remind; on save each one's IsActive becomes the
        /// DontRemindAgain value, y or n.
        /// </summary>
        public IList<DisplayableWidgetItem> UnavailableComponents { get; set; }

        #endregion

        #endregion

        #region - Interface Method & Event Implementation _-

        #region - Method -

        /*
         * Function Name    :   OnInitialize
         * Purpose          :   Genric funtion for GenralTab, AppearanceTab, ComponentsTab, and SetHomepageTablisted in preferences window
         * IN Params        :   None
         * Return Type      :   int
         */
        public int OnInitialize()
        {
            // The order matters. The general step sets IsActive from Enable before wrapping each
            // widget, and the components step then overwrites IsActive on the same shared objects
            // from RunAtStartup and DontRemindSet.
            try
            {
                // None of the lists is cleared first, so calling OnInitialize twice on one
                // instance appends every entry again.
                InitializeGeneralData();
                InitializeAppearanceData();
                InitializeComponentsData();
                InitializeSkinChooserData();
                InitializeOtherData();
            }
            catch (Exception ex)
            {
                // Frame 1 is the method that called this one, so the logged line number is the
                // caller's position (0 when no debug symbols are present), while the method name
                // is this method's own.
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 // The log entry is the message, then the line number, method name and fixed class
                 // label, then the exception source.
                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // 1 is returned whether or not any step threw.
            return 1;
        }

        /*
         * Function Name    :   InitializeSkinChooserData
         * Purpose          :   Set values to Skin Chooser Tab Attributes
         * IN Params        :   None
         * Return Type      :   None
         */
        void InitializeSkinChooserData()
        {
            // If any object in the settings chain is null, the exception is logged and
            // ActiveSkinType keeps its previous value.
            try
            {
                //set properties of Skin Chooser
                ActiveSkinType = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.SkinType;
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        /*
         * Function Name    :   InitializeAppearanceData
         * Purpose          :   Set values to Appearance Tab Attributes
         * IN Params        :   None
         * Return Type      :   None
         */
        void InitializeAppearanceData()
        {
            try
            {
                // SaveUserConfigXmlData writes this name back into the activeTabletSkin node after
                // passing it through EncodeToUTF8.
                ActiveTabletSkin = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.TabletSkinName;
                //Get Skin Names from XML config file...
                if (GlobalVariables.MainObj.AppSetting.SkinConfigFileData != null && GlobalVariables.MainObj.AppSetting.SkinConfigFileData.SkinItems != null)
                {
                    // Skin names are appended in the config file's item order; existing entries
                    // are kept, so repeated calls add duplicates.
                    foreach(SkinItem skinItem in GlobalVariables.MainObj.AppSetting.SkinConfigFileData.SkinItems)
                    {
                        // The list is created inside the loop, so with zero skin items it stays
                        // null rather than empty.
                        if(ActiveTabletSkinList == null)
                        {
                            ActiveTabletSkinList = new List<String>();
                        }
                        ActiveTabletSkinList.Add(skinItem.SkinName);
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        /*
         * Function Name    :   InitializeOtherData
         * Purpose          :   Set values to Activation Tab Attributes
         * IN Params        :   None
         * Return Type      :   None
         */
        void InitializeOtherData()
        {
            try
            {
                // Activation and contact fields are plain copies here: the main object's
                // registration flag and names, and the two access codes from the XML config data.
                IsActivated = GlobalVariables.MainObj.SDRegistered;
                AccessCode = GlobalVariables.MainObj.AppSetting.XMLConfigFileData.AccessCode;
                PreActAccessCode = GlobalVariables.MainObj.AppSetting.XMLConfigFileData.PreActAccessCode;

                Saluation = GlobalVariables.MainObj.Salutation;
                FirstName = GlobalVariables.MainObj.FirstName;
                LastName = GlobalVariables.MainObj.LastName;
                EmailAddress = GlobalVariables.MainObj.EMailAddress;
                PhoneNumber = GlobalVariables.MainObj.PhoneNumber;

            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        /*
         * Function Name    :   InitializeComponentsData
         * Purpose          :   Stricktly initialize Components Tab & its value
         * IN Params        :   None
         * Return Type      :   int
         */
        int InitializeComponentsData()
        {
            // Run-at-startup widgets are filled before do-not-remind widgets, so for an item that
            // both steps pick, the shared IsActive ends as the DontRemindSet value.
            try
            {
                FillListControlWithRunWidgets();
                FillListControlWithDontRemindWidgets();
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // Always 1; OnInitialize ignores the value.
            return 1;
        }

        void FillListControlWithDontRemindWidgets()
        {
            try
            {
                // Created only when null and never cleared, so repeated calls append again.
                if (UnavailableComponents == null)
                {
                    UnavailableComponents = new List<DisplayableWidgetItem>();
                }
                // If the shared manager list is null, the loop throws and the exception is logged,
                // leaving UnavailableComponents empty but not null.
                foreach (IDisplayableWidgetItem Widgetitem in GlobalVariables.MainObj.DisplayWidgetManager.DisplayableWidgetItems)
                {
                    // Only executables that IsCompValid accepts are checked against the saved
                    // widget settings.
                    if (Widgetitem.ItemType == DockItemType.executable && IsCompValid(Widgetitem.ID))
                    {
                        // Matches a setting by DbID against the widget ID and takes the first
                        // match; with no match the widget is skipped.
                        WidgetItemSetting item = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.WidgetItemSettings.Where(w => w.DbID == Widgetitem.ID).FirstOrDefault();
                        if (item != null)
                        {
                            // Only widgets with DontRemindSet true are added, so IsActive is true
                            // for every entry at this point.
                            if (item.DontRemindSet)
                            {
                                Widgetitem.IsActive = item.DontRemindSet;
                                UnavailableComponents.Add(new DisplayableWidgetItem(Widgetitem));
                            }
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        /// <summary>
        /// Finds the first widget whose ExecutionMode equals WIDGETYPE_EXEC and whose ID equals
        /// dbID. It accepts that widget only when its status is not removed or inactive and it is
        /// not already downloaded or installed.
        /// </summary>
        bool IsCompValid(double dbID)
        {
            try
            {
                bool DBGiven = false;
                foreach (IDisplayableWidgetItem ReadWidgetItem in GlobalVariables.MainObj.DisplayWidgetManager.DisplayableWidgetItems)
                {
                    // Both sides are upper-cased before each comparison, so case differences in
                    // the mode or status strings do not matter.
                    if (ReadWidgetItem.WidgetItem.ExecutionMode.ToUpper().Equals(GlobalConstants.WIDGETYPE_EXEC.ToUpper()) && ReadWidgetItem.ID == dbID)
                    {
                        DBGiven = true;
                        // A status matching any of the three WIDGESTATUS constants rejects the
                        // component before its download state is looked at.
                        if (ReadWidgetItem.WidgetItem.clsWidgetExe.Status.ToUpper().Equals(GlobalConstants.WIDGESTATUS_REMOVE.ToUpper()) ||
                        ReadWidgetItem.WidgetItem.clsWidgetExe.Status.ToUpper().Equals(GlobalConstants.WIDGESTATUS_INACTIVE.ToUpper()) ||
                        ReadWidgetItem.WidgetItem.clsWidgetExe.Status.ToUpper().Equals(GlobalConstants.WIDGESTATUS_NOREMOVE.ToUpper()))
                        {
                            return false;
                        }
                        if (ReadWidgetItem.WidgetItem.clsWidgetExe.CurrentDownloadStatus.ToUpper().Equals(GlobalConstants.CURRENTDOWNLOADSTATUS_DOWNLOADED.ToUpper()) ||
                        ReadWidgetItem.WidgetItem.clsWidgetExe.CurrentDownloadStatus.ToUpper().Equals(GlobalConstants.CURRENTDOWNLOADSTATUS_INSTALLED.ToUpper()))
                        {
                            //If has been Downloaded or Installed then it means that component is already on the system and doesn't have to show up 
                            return false;
                        }
                        else if (ReadWidgetItem.WidgetItem.clsWidgetExe.CurrentDownloadStatus.ToUpper().Equals(GlobalConstants.CURRENTDOWNLOADSTATUS_INSTALLFAILED.ToUpper()))
                        {
                            // After a failed install the component is accepted only from the third
                            // retry on: Retries 2 gives false, while Retries 3 or more gives true.
                            if (ReadWidgetItem.WidgetItem.clsWidgetExe.Retries >= 3)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        // Reached when the download state matches none of the three constants;
                        // leaving the loop with DBGiven true falls through to return true.
                        break;
                    }

                }
                // No widget matched both the mode and the ID, so the ID is rejected.
                if (DBGiven == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // Reached both after the break above and after a logged exception, so an exception
            // during the checks also accepts the component.
            return true;
        }

        void FillListControlWithRunWidgets()
        {
            try
            {
                if (RunComponentsAtStartUp == null)
                {
                    RunComponentsAtStartUp = new List<DisplayableWidgetItem>();
                }
                foreach (IDisplayableWidgetItem Widgetitem in GlobalVariables.MainObj.DisplayWidgetManager.DisplayableWidgetItems)
                {
                    // Takes executables with a nonzero CheckInstalledWidget whose status is not
                    // WIDGESTATUS_REMOVE, compared in lower case. Unlike IsCompValid, it does not
                    // check the download state.
                    if (Widgetitem.ItemType == DockItemType.executable && Utility.Utility.CheckInstalledWidget(Widgetitem.ID) != 0 && !Widgetitem.WidgetItem.clsWidgetExe.Status.ToLower().Equals(GlobalConstants.WIDGESTATUS_REMOVE.ToLower()))
                    {
                        // IsActive on the shared widget takes its RunAtStartup flag;
                        // SaveToolbarXmlData later reads clsWidgetExe.RunAtStartup, not IsActive,
                        // when saving.
                        Widgetitem.IsActive = Widgetitem.WidgetItem.clsWidgetExe.RunAtStartup;
                        RunComponentsAtStartUp.Add(new DisplayableWidgetItem(Widgetitem));
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }
        /*
         * Function Name    :   InitializeGeneralData
         * Purpose          :   Set values to General Tab Components
         * IN Params        :   None
         * Return Type      :   None
         */
        void InitializeGeneralData()
        {
            try
            {
                // Runs first, so the General tab list is built even if a settings read below
                // throws; its own failures are logged inside it and its bool result is ignored.
                FillListControlWithWidgets();

                // WinStartAtStartUp is only ever set to false here; when the config value is true
                // it keeps its current value.
                if (GlobalVariables.MainObj.AppSetting.XMLConfigFileData.StartAtStartUp == false)
                {
                    WinStartAtStartUp = false;
                }

                // This comes from user settings, not from the config flag tested above, and
                // SaveUserConfigXmlData both writes it back and applies it through
                // RunStartAtStartup.
                StartAtStartUp = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.StartAtStartup;
                AutomaticMsgFlash = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.DisplayAlertNewMessage;

                // Both branches simply mirror the setting into AutomaticUpdate.
                if (GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.AutomaticUpdate == true)
                {
                    AutomaticUpdate = true;
                }
                else
                {
                    AutomaticUpdate = false;
                }
                AutomaticUpdateCheck = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.AutomaticUpdateCheck;
                PrevTransparency = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.Transparency;
                
                MakeHomePage = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.MakeHomePage;
                MakeDefaultSearchEngine = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.MakeDefaultSearchEngine;
                IEHomePage = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.IEHomePage;
                MozillaHomePage = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.MozillaHomePage;
                ChromeHomePage = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.ChromeHomePage;
                IEDefaultSearchEngine = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.IEDefaultSearchEngine;
                MozillaDefaultSearchEngine = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.MozillaDefaultSearchEngine;
                ChromeDefaultSearchEngine = GlobalVariables.MainObj.AppSetting.UserSettingsXMLData.ChromeDefaultSearchEngine;
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        /*
         * Function Name    :   FillListControlWithWidgets
         * Purpose          :   Initialize ListItem source with DisplayableWidgetItems list
         *                      First filtering is madewhether item type shouls be executable or drag and drop
         *                      Second filtering is made whether widget considered as other then item availability and non-hidden
         *                      Third filtering is made whether widget considered as dragable or not
         * IN Params        :   None
         * Return Type      :   bool
         */
        bool FillListControlWithWidgets()
        {
            try
            {
                if (DisplayableWidgetItems == null)
                {
                    DisplayableWidgetItems = new List<DisplayableWidgetItem>();
                }
                foreach (IDisplayableWidgetItem Widget in GlobalVariables.MainObj.DisplayWidgetManager.DisplayableWidgetItems)
                {
                    // The combined test keeps every webbuddy widget and only those executables
                    // with a nonzero CheckInstalledWidget; every other item type is skipped.
                    if ((Widget.ItemType == DockItemType.webbuddy || Widget.ItemType == DockItemType.executable) &&
                        ((Widget.ItemType == DockItemType.executable && Utility.Utility.CheckInstalledWidget(Widget.ID) != 0) || Widget.ItemType == DockItemType.webbuddy))
                    {
                        // All three checks must pass: a nonzero CheckRemovedWidget, an
                        // IsWidgetHidden result other than 1, and a nonzero CheckDragableWidget.
                        // For example, an IsWidgetHidden result of 2 still passes.
                        if (Utility.Utility.CheckRemovedWidget(Widget.ID) != 0 && Utility.Utility.IsWidgetHidden(Widget.ID) != 1 && Utility.Utility.CheckDragableWidget(Widget.ID) != 0)
                        {
                            // IsActive on the shared widget is set to its Enable flag; the save
                            // path later reads Enable, not IsActive, from this list.
                            Widget.IsActive = Widget.Enable;
                            DisplayableWidgetItems.Add(new DisplayableWidgetItem(Widget));
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "PreferencesModel";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            // Reached only after a logged exception and still returns true, so the result carries
            // no error signal.
            return true;
        }
        /*
         * Function Name    :   SavePreferenceData
         * Purpose          :   Save Data attached to alread done user interaction while viewing preference window
         * IN Params        :   None
         * Return Type      :   bool
         */
        public bool SavePreferenceData()
        {
            // The toolbar file is saved first and has no handler of its own. An exception there
            // leaves SavePreferenceData before the user config is written and reaches the caller.
            SaveToolbarXmlData();
            SaveUserConfigXmlData();
            // True whenever both saves return; failures inside SaveUserConfigXmlData are logged
            // there and not reported here.
            return true;
        }
        /*
         * Function Name    :   SaveToolbarXmlData
         * Purpose          :   Save Components selected for Run at Startup 
         * IN Params        :   None
         * Return Type      :   None
         */
        private void SaveToolbarXmlData()
        {
            // Nothing is read or written when the path is null or empty.
            string strXmlUserDataFileName = Utility.Utility.GetToolbarConfigFilePath();
            bool bWriteToFile = false;
            
            if (!string.IsNullOrEmpty(strXmlUserDataFileName))
            {
                // The file is decrypted into an XML string in memory and parsed with LoadXml, not
                // loaded from disk directly.
                string decryptedValue = EncryptionUtil.DecryptFile(strXmlUserDataFileName);
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, no external DTDs or entities referenced by the document
                // are fetched while parsing.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(decryptedValue);
                // Relative to the document node, so this matches widgetitem elements under the
                // root element's widgtlist child; element names must match exactly.
                XmlNodeList widgetItemListNodes = xmlDoc.SelectNodes("iyogitoolbarconfig/widgtlist/widgetitem");
                if (widgetItemListNodes != null)
                {
                    foreach (XmlNode widgetItemNode in widgetItemListNodes)
                    {
                        int itemNum = 0;
                        double doubleItemNum = 0;

                        // The id text is parsed as a double and truncated: "12.0" gives 12 and
                        // "7.9" gives 7. Unparsable text leaves 0, which still matches an item
                        // whose ID prints as "0". A missing id node throws, and this method has no
                        // catch.
                        bool success = double.TryParse(widgetItemNode.SelectSingleNode("id").InnerText.Trim(), out doubleItemNum);
                        if (success)
                        {
                            itemNum = (int)doubleItemNum;
                        }

                        // IDs are compared as strings, so an item whose ID prints as "12" matches
                        // itemNum 12, while an ID with a fractional part never matches. A null
                        // RunComponentsAtStartUp throws here.
                        DisplayableWidgetItem item = RunComponentsAtStartUp.Where(d => d.ID.ToString().Equals(itemNum.ToString())).FirstOrDefault();
                        if (item != null)
                        {
                            // The saved value comes from clsWidgetExe.RunAtStartup and is written
                            // as y or n.
                            if (item.WidgetItem.clsWidgetExe.RunAtStartup == true)
                            {
                                widgetItemNode.SelectSingleNode("RunAtStartup").InnerText = "y";
                            }
                            else
                            {
                                widgetItemNode.SelectSingleNode("RunAtStartup").InnerText = "n";
                            }
                            // Set once any widget node matched, so the file is rewritten only when
                            // at least one node was updated.
                            bWriteToFile = true;
                        }
                    }
                }

                if (bWriteToFile)
                {
                    lock (new object())
                    {
                         // The plain XML is saved over the same path and then encrypted in place
                         // by EncryptFile.
                         xmlDoc.Save(strXmlUserDataFileName);
                         EncryptionUtil.EncryptFile(strXmlUserDataFileName);
                    }
                }
            }
        }
        
        
        /*
         * Function Name    :   SaveUserConfigXmlData
         * Purpose          :   Save - on close of preference window-  values on attributes & UIcomponents whether they have been initialized or not 
         * IN Params        :   None
         * Return Type      :   None
         */
        public void SaveUserConfigXmlData()
        {
            // Everything runs in one try. An exception at any step is logged and skips the final
            // Save, so none of the edits reach the file, although RunStartAtStartup may already
            // have been called.
            try
            {
                string strXmlUserDataFileName = Utility.Utility.GetUserConfigFilePath();
                if (!string.IsNullOrEmpty(strXmlUserDataFileName))
                {
                    string decryptedValue = EncryptionUtil.DecryptFile(strXmlUserDataFileName);
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(decryptedValue);

                    // The start_at_startup, automatic_update and appearance nodes are assumed
                    // present; a missing one causes a null dereference that the catch logs.
                    XmlNode iyogitoolbarUserSettingsNode = xmlDoc.SelectSingleNode("iyogitoolbar_user_settings");
                    if (StartAtStartUp)
                    {
                        iyogitoolbarUserSettingsNode.SelectSingleNode("start_at_startup").InnerText = "yes";
                        // Besides the yes or no node, the startup choice is applied at once
                        // through RunStartAtStartup, before the file itself is saved.
                        Utility.Utility.RunStartAtStartup(true);
                    }
                    else
                    {
                        iyogitoolbarUserSettingsNode.SelectSingleNode("start_at_startup").InnerText = "no";
                        Utility.Utility.RunStartAtStartup(false);
                    }
                    // Alert_NewMessage is optional; without that node, AutomaticMsgFlash is not
                    // saved.
                    if (iyogitoolbarUserSettingsNode.SelectSingleNode("Alert_NewMessage") != null)
                    {
                        if (AutomaticMsgFlash)
                        {
                            iyogitoolbarUserSettingsNode.SelectSingleNode("Alert_NewMessage").InnerText = "yes";
                        }
                        else
                        {
                            iyogitoolbarUserSettingsNode.SelectSingleNode("Alert_NewMessage").InnerText = "no";
                        }
                    }

                    //automatic_update setting save...
                    XmlNode automaticupdateXmlNode = xmlDoc.SelectSingleNode("iyogitoolbar_user_settings/automatic_update");
                    // When updates are on, the state attribute becomes yes and exactly one of the
                    // daily, monthly or atstartup children is set to yes. Any other
                    // AutomaticUpdateCheck value leaves all three children unchanged.
                    if (AutomaticUpdate == true)
                    {
                        automaticupdateXmlNode.Attributes.GetNamedItem("state").Value = "yes";
                        if (AutomaticUpdateCheck == AutomaticUpdateCheck.daily)
                        {
                            automaticupdateXmlNode.SelectSingleNode("daily").InnerText = "yes";
                            automaticupdateXmlNode.SelectSingleNode("monthly").InnerText = "no";
                            automaticupdateXmlNode.SelectSingleNode("atstartup").InnerText = "no";
                        }
                        else if (AutomaticUpdateCheck == AutomaticUpdateCheck.monthly)
                        {
                            automaticupdateXmlNode.SelectSingleNode("daily").InnerText = "no";
                            automaticupdateXmlNode.SelectSingleNode("monthly").InnerText = "yes";
                            automaticupdateXmlNode.SelectSingleNode("atstartup").InnerText = "no";
                        }
                        else if (AutomaticUpdateCheck == AutomaticUpdateCheck.atstartup)
                        {
                            automaticupdateXmlNode.SelectSingleNode("daily").InnerText = "no";
                            automaticupdateXmlNode.SelectSingleNode("monthly").InnerText = "no";
                            automaticupdateXmlNode.SelectSingleNode("atstartup").InnerText = "yes";
                        }
                    }
                    else
                    {
                        // When updates are off, only the state attribute changes and the children
                        // keep their saved values.
                        automaticupdateXmlNode.Attributes.GetNamedItem("state").Value = "no";
                    }

                    XmlNode appearanceXMLNode = xmlDoc.SelectSingleNode("iyogitoolbar_user_settings/appearance");
                    // The skin type and tablet skin name are always written, the name after
                    // passing through EncodeToUTF8.
                    appearanceXMLNode.SelectSingleNode("SkinType").InnerText = ActiveSkinType.ToString();
                    appearanceXMLNode.SelectSingleNode("activeTabletSkin").InnerText = Utility.Utility.EncodeToUTF8(ActiveTabletSkin);

                    XmlNode MakeHomePageXmlNode = xmlDoc.SelectSingleNode("iyogitoolbar_user_settings/MakeHomePage");
                    // This node is optional: if it is absent, none of the home page flags are
                    // saved. If it is present, its state attribute and all three child nodes must
                    // exist.
                    if (MakeHomePageXmlNode != null)
                    {
                        if (MakeHomePage)
                        {
                            MakeHomePageXmlNode.Attributes.GetNamedItem("state").Value = "yes";
                        }
                        else
                        {
                            MakeHomePageXmlNode.Attributes.GetNamedItem("state").Value = "no";
                        }
                        if (IEHomePage)
                        {
                            MakeHomePageXmlNode.SelectSingleNode("IEHomePage").InnerText = "yes";
                        }
                        else
                        {
                            MakeHomePageXmlNode.SelectSingleNode("IEHomePage").InnerText = "no";
                        }
                        if (MozillaHomePage)
                        {
                            MakeHomePageXmlNode.SelectSingleNode("MozillaHomePage").InnerText = "yes";
                        }
                        else
                        {
                            MakeHomePageXmlNode.SelectSingleNode("MozillaHomePage").InnerText = "no";
                        }
                        if (ChromeHomePage)
                        {
                            MakeHomePageXmlNode.SelectSingleNode("ChromeHomePage").InnerText = "yes";
                        }
                        else
                        {
                            MakeHomePageXmlNode.SelectSingleNode("ChromeHomePage").InnerText = "no";
                        }
                    }

                    XmlNode MakeDefaultSearchEngineXmlNode = xmlDoc.SelectSingleNode("iyogitoolbar_user_settings/MakeDefaultSearchEngine");
                    // Same pattern as the home page node, applied to the search engine flags.
                    if (MakeDefaultSearchEngineXmlNode != null)
                    {
                        if (MakeDefaultSearchEngine)
                        {
                            MakeDefaultSearchEngineXmlNode.Attributes.GetNamedItem("state").Value = "yes";
                        }
                        else
                        {
                            MakeDefaultSearchEngineXmlNode.Attributes.GetNamedItem("state").Value = "no";
                        }
                        if (IEDefaultSearchEngine)
                        {
                            MakeDefaultSearchEngineXmlNode.SelectSingleNode("IEDefaultSearchEngine").InnerText = "yes";
                        }
                        else
                        {
                            MakeDefaultSearchEngineXmlNode.SelectSingleNode("IEDefaultSearchEngine").InnerText = "no";
                        }
                        if (MozillaDefaultSearchEngine)
                        {
                            MakeDefaultSearchEngineXmlNode.SelectSingleNode("MozillaDefaultSearchEngine").InnerText = "yes";
                        }
                        else
                        {
                            MakeDefaultSearchEngineXmlNode.SelectSingleNode("MozillaDefaultSearchEngine").InnerText = "no";
                        }
                        if (ChromeDefaultSearchEngine)
                        {
                            MakeDefaultSearchEngineXmlNode.SelectSingleNode("ChromeDefaultSearchEngine").InnerText = "yes";
                        }
                        else
                        {
                            MakeDefaultSearchEngineXmlNode.SelectSingleNode("ChromeDefaultSearchEngine").InnerText = "no";
                        }
                    }

                    // Widget nodes are matched by id the same way as in SaveToolbarXmlData: parse
                    // as a double, truncate, then compare string forms.
                    XmlNodeList widgetItemList = xmlDoc.SelectNodes("iyogitoolbar_user_settings/widgetlist/widgetitem");
                    if (widgetItemList != null)
                    {
                        foreach (XmlNode widgetItem in widgetItemList)
                        {
                            int itemNum = 0;
                            double doubleItemNum = 0;

                            bool success = double.TryParse(widgetItem.SelectSingleNode("id").InnerText.Trim(), out doubleItemNum);
                            if (success)
                            {
                                itemNum = (int)doubleItemNum;
                            }

                            // A null DisplayableWidgetItems or UnavailableComponents throws inside
                            // Where, and through the catch the whole save is skipped.
                            DisplayableWidgetItem widgetListitem = DisplayableWidgetItems.Where(d => d.ID.ToString().Equals(itemNum.ToString())).FirstOrDefault();
                            DisplayableWidgetItem unavailablecomponents = UnavailableComponents.Where(d => d.ID.ToString().Equals(itemNum.ToString())).FirstOrDefault();
                            // The enable node is written only for widgets in the General tab list;
                            // other widget nodes keep their value.
                            if (widgetListitem != null)
                            {
                                if (widgetListitem.Enable)
                                {
                                    widgetItem.SelectSingleNode("enable").InnerText = "yes";
                                }
                                else
                                {
                                    widgetItem.SelectSingleNode("enable").InnerText = "no";
                                }
                            }

                            // DontRemindAgain is written as y or n from IsActive, and only for ids
                            // found in UnavailableComponents.
                            if (unavailablecomponents != null)
                            {
                                if (unavailablecomponents.IsActive)
                                {
                                    widgetItem.SelectSingleNode("DontRemindAgain").InnerText = "y";
                                }
                                else
                                {
                                    widgetItem.SelectSingleNode("DontRemindAgain").InnerText = "n";
                                }
                            }                        
                        }

                    }
                                    
                    lock (new object())
                    {
                        // Unlike SaveToolbarXmlData, this file is saved even when no widget node
                        // matched, because the flat settings above were always updated.
                        xmlDoc.Save(strXmlUserDataFileName);
                        EncryptionUtil.EncryptFile(strXmlUserDataFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                StackFrame currentStack = new StackFrame(1, true);
                string strFileDetails = "Utility";
                int nLineNo = currentStack.GetFileLineNumber();
                string strMethodName = MethodBase.GetCurrentMethod().Name;

                 string strErrorFormat = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, nLineNo, strMethodName, strFileDetails, ex.Source);
                 LogManager.WriteToFile(strErrorFormat, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }

        #endregion

        #endregion

    }

}
