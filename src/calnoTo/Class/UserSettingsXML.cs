/*
 * Holds the user's toolbar preferences and rebuilds them from an encrypted XML settings file. The
 * constructor sets the defaults. LoadFromXML decrypts the file through EncryptionUtil, parses it
 * with XmlDocument under the iyogitoolbar_user_settings root, and copies each element into a fresh
 * instance, so any section missing from the file keeps the constructor's default. Each widgetitem
 * element becomes one WidgetItemSetting in the widget list. Any exception during parsing is logged
 * through LogManager and turns the whole result into null, so callers get either a fully read
 * object or nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using calnoTo.Utility;
using System.Xml;

namespace calnoTo.Class
{
    public class UserSettingsXML
    {
        /// <summary>
        /// These defaults are what a loaded object keeps for any section absent from the file; for
        /// example, Transparency stays 60 when there is no appearance element. String properties
        /// not assigned here, such as the skin and font names, start as null, and
        /// WidgetItemSettings stays null until LoadFromXML fills it.
        /// </summary>
        public UserSettingsXML()
        {
            StartAtStartup = true;
            AutomaticUpdate = true;
            DisplayAlertNewMessage = true;
            AutomaticUpdateCheck = AutomaticUpdateCheck.atstartup;
            AutomaticMsgDisplay = true;

            ToolbarPosition = ToolbarPosition.Top;
            IconQuality = IconQuality.High;
            Transparency = 60;
            TransitionSmoothness = 75;
            AutoHide = false;
            AlwaysOnTop = true;
            MinDaysLeftfToShowExpireMsg = 0;
            // The -1 survives only on an object not produced by LoadFromXML, because loading
            // writes 0 when the Bandwidth element is missing or empty.
            BandwidthSet = -1;
            EnableAnimation = true;
            Magnification = 100;
            MagnificationMode =1;
            DockSize = 32;
            SkinType = 1;
            NextAlertNotificationDate = string.Empty;
            // Chained assignment: both date strings start empty.
            SDNextActAlertDate = CustInfoUpdateDate = string.Empty;
        }


        // Property for Making Widgets List
        public IList<WidgetItemSetting> WidgetItemSettings { get; set; }
        public bool StartAtStartup { get; set; }
        public bool DisplayAlertNewMessage { get; set; }
        public bool AutomaticUpdate { get; set; }
        public bool AutoHide { get; set; }
        public bool AlwaysOnTop { get; set; }
        /// <summary>
        /// LoadFromXML never reads these three dates, so a loaded object holds DateTime.MinValue in
        /// each.
        /// </summary>
        public DateTime LastAlertCheckDate { get; set; }
        public DateTime LastAutomaticUpdateCheckDate { get; set; }
        public DateTime LastMsgDispDate { get; set; }
        public AutomaticUpdateCheck AutomaticUpdateCheck { get; set; }
        public ToolbarPosition ToolbarPosition { get; set; }
        public IconQuality IconQuality { get; set; }

        public int Transparency { get; set; }
        public int TransitionSmoothness { get; set; }
        public string SkinName { get; set; }
        public string TabletSkinName { get; set; }
        public string NewTabletViewSkinName { get; set; }
        public int MinDaysLeftfToShowExpireMsg { get; set; }
        public int Magnification { get; set; }
        public int MagnificationMode { get; set; }
        public int DockSize { get; set; }
        public int BandwidthSet { get; set; }

        public string FaceName { get; set; }
        public int FontSize { get; set; }

        public bool Bold { get; set; }

        public bool Italics { get; set; }

        public string LabelColor { get; set; }
        public string EdgeColor { get; set; }
        public string ShadowColor { get; set; }
        public int EdgeTransparency { get; set; }
        public int ShadowTransparency { get; set; }
        public bool FadeIn { get; set; }
        public string DefaultIcon { get; set; }

        public int SkinType { get; set; }
        public bool EnableAnimation { get; set; }

        /// <summary>
        /// The constructor leaves this unset, so it holds the enum's zero value unless the
        /// automatic_msg_center section picks a period.
        /// </summary>
        public MessageFlashCheck MessageFlashCheck { get; set; }
        public bool AutomaticMsgDisplay { get; set; }

        // Store the NextAlertNotificationDate to show the Alert notification message
        public string NextAlertNotificationDate { get; set; }

        public bool ReportLogUpdated { get; set; }

        public string CustInfoUpdateDate { get; set; }

        public string XMLPath { get; set; }

        public string SDNextActAlertDate { get; set; }

        public bool MakeHomePage { get; set; }

        public bool MakeDefaultSearchEngine { get; set; }

        public bool IEHomePage { get; set; }

        public bool MozillaHomePage { get; set; }

        public bool ChromeHomePage { get; set; }

        public bool IEDefaultSearchEngine { get; set; }

        public bool MozillaDefaultSearchEngine { get; set; }

        public bool ChromeDefaultSearchEngine { get; set; }

        /// <summary>
        /// Gets the data from the xml user settings file of all the userActivity and widgetItems and
        /// populates the XmlUserSettings OBJECT
        /// </summary>
        ///
        public UserSettingsXML LoadFromXML(string xmlPath)
        {
            string strDecodeFile = string.Empty;
            UserSettingsXML objUserData = null;

            // Decryption runs outside the try, so an exception thrown here is not logged by this
            // method and reaches the caller instead.
            strDecodeFile = EncryptionUtil.DecryptFile(xmlPath);

            List<WidgetItemSetting> lstWidgetItemSetting = new List<WidgetItemSetting>();
            try
            {
                // A null or empty decrypted text skips parsing entirely, and the method returns
                // null.
                if (!string.IsNullOrEmpty(strDecodeFile))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(strDecodeFile);
                    // A new instance is filled and returned, not this one. The object LoadFromXML
                    // is called on stays unchanged, and the result starts from constructor
                    // defaults.
                    objUserData = new UserSettingsXML();
                    // If the root element has another name, uSetX is null. The next line then
                    // throws, and the catch turns the result into null.
                    XmlNode uSetX = xDoc.SelectSingleNode("iyogitoolbar_user_settings");

                    // A flag is true only when the element exists and its upper-cased text is
                    // exactly YES. For example, 'yes' gives true, 'Y' or 'true' give false, and a
                    // missing element gives false, overriding the constructor's true.
                    objUserData.StartAtStartup = uSetX.SelectSingleNode("start_at_startup") != null &&
                                                 Convert.ToBoolean(uSetX.SelectSingleNode("start_at_startup").InnerText.ToUpper().Equals("YES") ? true : false);
                    objUserData.DisplayAlertNewMessage = uSetX.SelectSingleNode("Alert_NewMessage") != null &&
                                                 Convert.ToBoolean(uSetX.SelectSingleNode("Alert_NewMessage").InnerText.ToUpper().Equals("YES") ? true : false);
                    // A missing or empty Bandwidth gives 0, and '512' gives 512. Non-numeric text
                    // such as 'abc' makes Convert.ToInt32 throw, so the whole load returns null.
                    objUserData.BandwidthSet = uSetX.SelectSingleNode("Bandwidth") == null ? 0 : string.IsNullOrEmpty(uSetX.SelectSingleNode("Bandwidth").InnerText) ? 0 : Convert.ToInt32(uSetX.SelectSingleNode("Bandwidth").InnerText);
                    objUserData.MinDaysLeftfToShowExpireMsg = uSetX.SelectSingleNode("MinDaysLeftfToShowExpireMsg") == null ? 0 : string.IsNullOrEmpty(uSetX.SelectSingleNode("MinDaysLeftfToShowExpireMsg").InnerText) ? 0 : Convert.ToInt32(uSetX.SelectSingleNode("MinDaysLeftfToShowExpireMsg").InnerText);
                    objUserData.NextAlertNotificationDate = uSetX.SelectSingleNode("NextAlertNotificationDate") == null ? string.Empty : uSetX.SelectSingleNode("NextAlertNotificationDate").InnerText;
                    // ReportLogUpdated is compared with TRUE rather than YES, so 'yes' reads as
                    // false here.
                    objUserData.ReportLogUpdated = uSetX.SelectSingleNode("ReportLogUpdated") != null &&
                                                 Convert.ToBoolean(uSetX.SelectSingleNode("ReportLogUpdated").InnerText.ToUpper().Equals("TRUE") ? true : false);
                    objUserData.CustInfoUpdateDate = uSetX.SelectSingleNode("CustomerInfo_UpdateTime") == null ? string.Empty : uSetX.SelectSingleNode("CustomerInfo_UpdateTime").InnerText;
                    objUserData.SDNextActAlertDate = uSetX.SelectSingleNode("SupportDock_Activate_Alert_Time") == null ? string.Empty : uSetX.SelectSingleNode("SupportDock_Activate_Alert_Time").InnerText;
                    objUserData.CustInfoUpdateDate = uSetX.SelectSingleNode("CustomerInfo_UpdateTime") == null ? string.Empty : uSetX.SelectSingleNode("CustomerInfo_UpdateTime").InnerText;

                    // for automatic update
                    XmlNode autoUpdate = xDoc.SelectSingleNode("iyogitoolbar_user_settings/automatic_update");
                    if (autoUpdate != null)
                    {
                        // GetNamedItem returns null when the state attribute is absent, so a
                        // section element without state throws and the load returns null. An empty
                        // state gives false.
                        objUserData.AutomaticUpdate = string.IsNullOrEmpty(autoUpdate.Attributes.GetNamedItem("state").Value) ? false :
                            autoUpdate.Attributes.GetNamedItem("state").Value.ToUpper().Equals("YES");

                        // A period is chosen only when all three children exist. The first YES in
                        // the order daily, monthly, atstartup wins: daily NO, monthly YES and
                        // atstartup YES gives monthly. All NO keeps the atstartup default.
                        if (autoUpdate.SelectSingleNode("daily") != null &&
                            autoUpdate.SelectSingleNode("monthly") != null &&
                                autoUpdate.SelectSingleNode("atstartup") != null)
                        {
                            if (autoUpdate.SelectSingleNode("daily").InnerText.ToUpper().Equals("YES"))
                                objUserData.AutomaticUpdateCheck = AutomaticUpdateCheck.daily;
                            else if (autoUpdate.SelectSingleNode("monthly").InnerText.ToUpper().Equals("YES"))
                                objUserData.AutomaticUpdateCheck = AutomaticUpdateCheck.monthly;
                            else if (autoUpdate.SelectSingleNode("atstartup").InnerText.ToUpper().Equals("YES"))
                                objUserData.AutomaticUpdateCheck = AutomaticUpdateCheck.atstartup;
                        }
                    }

                    //Make HomePage
                    XmlNode nodeMakeHomePage = xDoc.SelectSingleNode("iyogitoolbar_user_settings/MakeHomePage");
                    if (nodeMakeHomePage != null)
                    {
                        objUserData.MakeHomePage = string.IsNullOrEmpty(nodeMakeHomePage.Attributes.GetNamedItem("state").Value) ? false :
                            nodeMakeHomePage.Attributes.GetNamedItem("state").Value.ToUpper().Equals("YES");
                        if (nodeMakeHomePage.SelectSingleNode("IEHomePage") != null &&
                            nodeMakeHomePage.SelectSingleNode("MozillaHomePage") != null &&
                            nodeMakeHomePage.SelectSingleNode("ChromeHomePage") != null)
                        {
                            // All three flags are reset before reading, so each ends true only for
                            // a YES child. If any of the three children is missing, the block is
                            // skipped and the flags stay false.
                            objUserData.IEHomePage = false;
                            objUserData.MozillaHomePage = false;
                            objUserData.ChromeHomePage = false;

                            if (nodeMakeHomePage.SelectSingleNode("IEHomePage").InnerText.ToUpper().Equals("YES"))
                                objUserData.IEHomePage = true;

                            if (nodeMakeHomePage.SelectSingleNode("MozillaHomePage").InnerText.ToUpper().Equals("YES"))
                                objUserData.MozillaHomePage = true;

                            if (nodeMakeHomePage.SelectSingleNode("ChromeHomePage").InnerText.ToUpper().Equals("YES"))
                                objUserData.ChromeHomePage = true;
                        }
                    }

                    // Make Default Search Engine
                    XmlNode nodedefaultSearchEngine = xDoc.SelectSingleNode("iyogitoolbar_user_settings/MakeDefaultSearchEngine");
                    if (nodedefaultSearchEngine != null)
                    {
                        objUserData.MakeDefaultSearchEngine = string.IsNullOrEmpty(nodedefaultSearchEngine.Attributes.GetNamedItem("state").Value) ? false :
                            nodedefaultSearchEngine.Attributes.GetNamedItem("state").Value.ToUpper().Equals("YES");
                        if (nodedefaultSearchEngine.SelectSingleNode("IEDefaultSearchEngine") != null &&
                            nodedefaultSearchEngine.SelectSingleNode("MozillaDefaultSearchEngine") != null &&
                            nodedefaultSearchEngine.SelectSingleNode("ChromeDefaultSearchEngine") != null)
                        {
                            // Same rule as the home-page flags: reset all three, then set each one
                            // whose child says YES.
                            objUserData.IEDefaultSearchEngine = false;
                            objUserData.MozillaDefaultSearchEngine = false;
                            objUserData.ChromeDefaultSearchEngine = false;
                            
                            if (nodedefaultSearchEngine.SelectSingleNode("IEDefaultSearchEngine").InnerText.ToUpper().Equals("YES"))
                                objUserData.IEDefaultSearchEngine = true;

                            if (nodedefaultSearchEngine.SelectSingleNode("MozillaDefaultSearchEngine").InnerText.ToUpper().Equals("YES"))
                                objUserData.MozillaDefaultSearchEngine = true;

                            if (nodedefaultSearchEngine.SelectSingleNode("ChromeDefaultSearchEngine").InnerText.ToUpper().Equals("YES"))
                                objUserData.ChromeDefaultSearchEngine = true;
                        }
                    }
                    // for appearance
                    XmlNode appearanceNode = xDoc.SelectSingleNode("iyogitoolbar_user_settings/appearance");
                    // When the appearance element is absent, every field in this block keeps its
                    // constructor default. When it is present, a missing child sets 0 or empty;
                    // for example, no transparency child gives 0 instead of 60.
                    if (appearanceNode != null)
                    {
                        objUserData.Transparency = appearanceNode.SelectSingleNode("transparency") == null ? 0 : string.IsNullOrEmpty(appearanceNode.SelectSingleNode("transparency").InnerText) ? 0 : Convert.ToInt32(appearanceNode.SelectSingleNode("transparency").InnerText);
                        objUserData.AutoHide = appearanceNode.SelectSingleNode("autohide") != null &&
                          Convert.ToBoolean(appearanceNode.SelectSingleNode("autohide").InnerText.ToUpper().Equals("YES") ? true : false);
                        objUserData.AlwaysOnTop = appearanceNode.SelectSingleNode("alwaysontop") != null &&
                            Convert.ToBoolean(appearanceNode.SelectSingleNode("alwaysontop").InnerText.ToUpper().Equals("YES") ? true : false);

                        // Unlike transparency, an empty TransitionSmoothness element goes straight
                        // to Convert.ToInt32, which throws on an empty string, so the load returns
                        // null. Magnification, MagnificationMode, DockSize and SkinType below
                        // behave the same way.
                        objUserData.TransitionSmoothness = appearanceNode.SelectSingleNode("TransitionSmoothness") == null ? 0 : Convert.ToInt32(appearanceNode.SelectSingleNode("TransitionSmoothness").InnerText);

                        // for theme
                        objUserData.SkinName = appearanceNode.SelectSingleNode("activeskin") == null ? string.Empty :
                            appearanceNode.SelectSingleNode("activeskin").InnerText;

                        // Only the tablet skin name passes through Utility.DecodeFromUTF8; the
                        // other two skin names are stored as read.
                        objUserData.TabletSkinName = appearanceNode.SelectSingleNode("activeTabletSkin") == null ? string.Empty :
                            Utility.Utility.DecodeFromUTF8(appearanceNode.SelectSingleNode("activeTabletSkin").InnerText);

                        objUserData.NewTabletViewSkinName = appearanceNode.SelectSingleNode("activeNewTabletViewSkin") == null ? string.Empty :
                            appearanceNode.SelectSingleNode("activeNewTabletViewSkin").InnerText;

                        //Magnification of the DockSupport Icons
                        objUserData.Magnification = appearanceNode.SelectSingleNode("Magnification") == null ? 0 : Convert.ToInt32(appearanceNode.SelectSingleNode("Magnification").InnerText);

                        //Magnification mode of the DockSupport Icons
                        objUserData.MagnificationMode = appearanceNode.SelectSingleNode("MagnificationMode") == null ? 0 : Convert.ToInt32(appearanceNode.SelectSingleNode("MagnificationMode").InnerText);

                        //Size of the DockSupport Icons
                        objUserData.DockSize = appearanceNode.SelectSingleNode("DockSize") == null ? 0 : Convert.ToInt32(appearanceNode.SelectSingleNode("DockSize").InnerText);

                        // EnableAnimation is also compared with TRUE, and a missing element gives
                        // false despite the constructor's true.
                        objUserData.EnableAnimation = appearanceNode.SelectSingleNode("EnableAnimation") != null && Convert.ToBoolean(appearanceNode.SelectSingleNode("EnableAnimation").InnerText.ToUpper().Equals("TRUE") ? true : false);

                        //Default Icon
                        objUserData.DefaultIcon = appearanceNode.SelectSingleNode("DefaultIcon") == null ? string.Empty : appearanceNode.SelectSingleNode("DefaultIcon").InnerText;

                        objUserData.SkinType = appearanceNode.SelectSingleNode("SkinType") == null ? 0 : Convert.ToInt32(appearanceNode.SelectSingleNode("SkinType").InnerText);
                    }
                    // For Toolbar position
                    XmlNode tbPosition = xDoc.SelectSingleNode("iyogitoolbar_user_settings/appearance/desktopposition");
                    // The position changes only when all four children exist. The first YES in the
                    // order top, left, right, bottom wins, and all NO leaves the Top default.
                    if (tbPosition != null && tbPosition.SelectSingleNode("top") != null && tbPosition.SelectSingleNode("left") != null && tbPosition.SelectSingleNode("right") != null &&
                        tbPosition.SelectSingleNode("bottom") != null)
                    {
                        if (tbPosition.SelectSingleNode("top").InnerText.ToUpper().Equals("YES"))
                            objUserData.ToolbarPosition = ToolbarPosition.Top;
                        else if (tbPosition.SelectSingleNode("left").InnerText.ToUpper().Equals("YES"))
                            objUserData.ToolbarPosition = ToolbarPosition.Left;
                        else if (tbPosition.SelectSingleNode("right").InnerText.ToUpper().Equals("YES"))
                            objUserData.ToolbarPosition = ToolbarPosition.Right;
                        else if (tbPosition.SelectSingleNode("bottom").InnerText.ToUpper().Equals("YES"))
                            objUserData.ToolbarPosition = ToolbarPosition.Bottom;
                    }

                    // for  Icon quality
                    XmlNode iQuality = xDoc.SelectSingleNode("iyogitoolbar_user_settings/appearance/iconquality");
                    // Both children must exist. high is checked first, so YES in both gives High.
                    if (iQuality != null && iQuality.SelectSingleNode("high") != null && iQuality.SelectSingleNode("low") != null)
                    {
                        if (iQuality.SelectSingleNode("high").InnerText.ToUpper().Equals("YES"))
                            objUserData.IconQuality = IconQuality.High;
                        else if (iQuality.SelectSingleNode("low").InnerText.ToUpper().Equals("YES"))
                            objUserData.IconQuality = IconQuality.Low;
                    }

                    XmlNode labelNode = xDoc.SelectSingleNode("iyogitoolbar_user_settings/appearance/Label");

                    if (labelNode != null)
                    {
                        // Store the other properties for the Font
                        objUserData.FaceName = labelNode.SelectSingleNode("FaceName") == null ? string.Empty : labelNode.SelectSingleNode("FaceName").InnerText;

                        // A missing Size element gives 0.
                        objUserData.FontSize = labelNode.SelectSingleNode("Size") == null ? 0 : Convert.ToInt32(labelNode.SelectSingleNode("Size").InnerText);

                        // Label flags are compared with Y, not YES: 'Y' or 'y' gives true, while
                        // 'YES' gives false.
                        objUserData.Bold = labelNode.SelectSingleNode("Bold") != null &&
                          Convert.ToBoolean(labelNode.SelectSingleNode("Bold").InnerText.ToUpper().Equals("Y") ? true : false);

                        objUserData.Italics = labelNode.SelectSingleNode("Italics") != null &&
                          Convert.ToBoolean(labelNode.SelectSingleNode("Italics").InnerText.ToUpper().Equals("Y") ? true : false);

                        objUserData.LabelColor = labelNode.SelectSingleNode("LabelColor") == null ? string.Empty : labelNode.SelectSingleNode("LabelColor").InnerText;

                        objUserData.EdgeColor = labelNode.SelectSingleNode("EdgeColor") == null ? string.Empty : labelNode.SelectSingleNode("EdgeColor").InnerText;

                        objUserData.ShadowColor = labelNode.SelectSingleNode("ShadowColor") == null ? string.Empty : labelNode.SelectSingleNode("ShadowColor").InnerText;

                        objUserData.EdgeTransparency = labelNode.SelectSingleNode("EdgeTransparency") == null ? 0 : Convert.ToInt32(labelNode.SelectSingleNode("EdgeTransparency").InnerText);

                        objUserData.ShadowTransparency = labelNode.SelectSingleNode("ShadowTransparency") == null ? 0 : Convert.ToInt32(labelNode.SelectSingleNode("ShadowTransparency").InnerText);

                        objUserData.FadeIn = labelNode.SelectSingleNode("FadeIn") != null &&
                          Convert.ToBoolean(labelNode.SelectSingleNode("FadeIn").InnerText.ToUpper().Equals("Y") ? true : false);
                    }

                    //Automatic Msg Center Display
                    XmlNode amsgDisplay = xDoc.SelectSingleNode("iyogitoolbar_user_settings/automatic_msg_center");
                    if (amsgDisplay != null)
                    {
                        objUserData.AutomaticMsgDisplay = string.IsNullOrEmpty(amsgDisplay.Attributes.GetNamedItem("state").Value) ? false :
                            amsgDisplay.Attributes.GetNamedItem("state").Value.ToUpper().Equals("YES");

                        // Same selection order as automatic_update. If no child says YES,
                        // MessageFlashCheck keeps the value it already had, which the constructor
                        // never sets.
                        if (amsgDisplay.SelectSingleNode("daily") != null &&
                            amsgDisplay.SelectSingleNode("monthly") != null &&
                            amsgDisplay.SelectSingleNode("atstartup") != null)
                        {
                            if (amsgDisplay.SelectSingleNode("daily").InnerText.ToUpper().Equals("YES"))
                                objUserData.MessageFlashCheck = MessageFlashCheck.msg_daily;
                            else if (amsgDisplay.SelectSingleNode("monthly").InnerText.ToUpper().Equals("YES"))
                                objUserData.MessageFlashCheck = MessageFlashCheck.msg_monthly;
                            else if (amsgDisplay.SelectSingleNode("atstartup").InnerText.ToUpper().Equals("YES"))
                                objUserData.MessageFlashCheck = MessageFlashCheck.msg_atstartup;
                        }
                    }

                    // for  widgets
                    XmlNodeList widgets = xDoc.SelectNodes("iyogitoolbar_user_settings/widgetlist/widgetitem");

                    // With no widgetitem elements, the loop does not run and WidgetItemSettings
                    // becomes an empty list rather than null.
                    if (widgets != null)
                    {
                        foreach (XmlNode widget in widgets)
                        {
                            // Every widgetitem element produces one entry, even one without a type
                            // child. Such an entry keeps the constructor's predefine type and
                            // false Enable.
                            WidgetItemSetting wItem = new WidgetItemSetting();

                            // id is parsed as a double. Empty or non-numeric text throws and fails
                            // the whole load.
                            wItem.DbID = widget.SelectSingleNode("id") == null ? 0 : Convert.ToDouble(widget.SelectSingleNode("id").InnerText);
                            wItem.Name = widget.SelectSingleNode("name") == null ? string.Empty : Utility.Utility.DecodeFromUTF8(widget.SelectSingleNode("name").InnerText);

                            if (widget.SelectSingleNode("type") != null)
                            {
                                // Type text is trimmed but compared case-sensitively with the
                                // GlobalConstants values. Text that matches none of them leaves
                                // the type as predefine.
                                if (widget.SelectSingleNode("type").InnerText.Trim().Equals(GlobalConstants.WIDGETYPE_PRE)
                                     || widget.SelectSingleNode("type").InnerText.Trim().Equals(GlobalConstants.WIDGETYPE_WEB))
                                {
                                    wItem.Type = DockItemType.predefine;
                                }
                                // This if is separate from the one above, so its else runs for
                                // every type except the user one, including PRE, WEB, EXEC and
                                // unknown types. Those read enable, where a missing element means
                                // true. User-defined widgets keep Enable false and get TargetUrl
                                // instead.
                                if (widget.SelectSingleNode("type").InnerText.Trim().Equals(GlobalConstants.WIDGETYPE_USER))
                                {
                                    wItem.Type = DockItemType.userdefine;
                                    wItem.TargetUrl = widget.SelectSingleNode("targetpath") == null ? string.Empty : widget.SelectSingleNode("targetpath").InnerText;
                                }
                                else
                                {
                                    wItem.Enable = widget.SelectSingleNode("enable") == null ? true :
                                        Convert.ToBoolean(widget.SelectSingleNode("enable").InnerText.ToUpper().Equals("YES") ? true : false);
                                }

                                // Executable widgets keep the Enable value read in the else branch
                                // and add launch details. AbsolutePath and DontRemindAgain are
                                // true when missing and otherwise compared with Y, and
                                // RunAtStartup is kept as raw text.
                                if (widget.SelectSingleNode("type").InnerText.Trim().Equals(GlobalConstants.WIDGETYPE_EXEC))
                                {
                                    wItem.Type = DockItemType.executable;
                                    wItem.AbsolutePath = widget.SelectSingleNode("AbsolutePath") == null ? true :
                                        Convert.ToBoolean(widget.SelectSingleNode("AbsolutePath").InnerText.ToUpper().Equals("Y") ? true : false);
                                    wItem.InstallFolder = widget.SelectSingleNode("InstallFolder") == null ? string.Empty : widget.SelectSingleNode("InstallFolder").InnerText;
                                    wItem.ExectionPath = widget.SelectSingleNode("ExecutionPath") == null ? string.Empty : widget.SelectSingleNode("ExecutionPath").InnerText;
                                    wItem.CmdLineParam = widget.SelectSingleNode("CommandLine") == null ? string.Empty : widget.SelectSingleNode("CommandLine").InnerText;
                                    wItem.RunAtStartup = widget.SelectSingleNode("RunAtStartup") == null ? string.Empty : widget.SelectSingleNode("RunAtStartup").InnerText;
                                    wItem.DontRemindSet = widget.SelectSingleNode("DontRemindAgain") == null ? true :
                                        Convert.ToBoolean(widget.SelectSingleNode("DontRemindAgain").InnerText.ToUpper().Equals("Y") ? true : false);
                                }
                            }
                            lstWidgetItemSetting.Add(wItem);
                        }
                    }
                    objUserData.WidgetItemSettings = lstWidgetItemSetting;
                }
            }
            catch (Exception ex)
            {
                // StackFrame(1) is the caller's frame, so lineNum is a line in the calling method,
                // not where the exception arose. It is 0 when no symbol file is available.
                System.Diagnostics.StackFrame lastFrame = new System.Diagnostics.StackFrame(1, true);
                string classname = this.GetType().Name;
                int lineNum = lastFrame.GetFileLineNumber();
                string currentMethod = System.Reflection.MethodBase.GetCurrentMethod().Name;

                // The entry reads: message, newline, a space, the line number, three spaces, the
                // method name LoadFromXML, three spaces, the class name, newline, then the
                // exception source.
                string log = ex.Message + "\r\n" + " " + lineNum + "   " + currentMethod + "   " + classname
                    + "\r\n" + ex.Source;

                LogManager.WriteToFile(log, LOG_TYPE.LOG_TYPE_EXCEPTION);
                // Dropping the partly filled object means a parse error anywhere yields null.
                // AppSetting.InitializeUserSettings treats that null as failure.
                objUserData = null;
            }

            return objUserData;
        }
    }
}
