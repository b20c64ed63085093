/*
 * Turns an encrypted local configuration file into an XMLConfigFile object. LoadFromXML decrypts
 * the file, parses the text as XML, copies element and attribute values into a fresh instance, and
 * builds one WidgetItem per widget element. Each item gets a WIDGET_STATIC, WIDGET_EXECUTABLE or
 * WIDGET_WEBURL detail object, chosen by the widget's execution mode, and missing elements mostly
 * fall back to empty strings, false or 0. The loader also writes registration and contact values
 * into the shared Utility.GlobalVariables.MainObj, and the subscription step must run before the
 * widget step because a web widget's activation flag reads the registration flag set there.
 * InputUserData is a separate holder of four strings, all initialised empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Web.UI;

namespace calnoTo.Class
{
    /// <summary>
    /// Holds the settings read from one configuration file; LoadFromXML builds and returns a new
    /// populated instance instead of filling the one it is called on, so callers must use the
    /// returned value.
    /// </summary>
    public class XMLConfigFile
    {
        //constructor
        public XMLConfigFile()
        {
            // These defaults survive loading only for values the loader never touches or touches
            // conditionally: StartAtStartUp is never read from XML and stays true, and UserName
            // keeps "UserName" when the UserAuthentication element is absent.
            this.StartAtStartUp = true;
            this.UserName = "UserName";
            this.SubscriptionExpired = false;
            // LoadFromXML stores 0 when the DisplayTheme element is missing, so this default of 1
            // only holds on instances not produced by the loader.
            this.DisplayTheme = 1;
            this.OnlineStatusInterval = 0;
            this.AutomaticUpdate = false;
            this.AutomaticMsgFlash = false;
            // The loader replaces this default with 0 when Alert_Message_interval is missing or
            // has empty text.
            this.AlertInterval = 1;
            this.PreActAccessCode = string.Empty;
        }
        #region Public members
        public string AccessCode { get; set; }
        public string SubscriptionCode { get; set; }
        public string ProductCode { get; set; }
        public string SubscriptionDesc { get; set; }
        public bool StartAtStartUp { get; set; }
        public bool IsDemoVer { get; set; }
        public string AutomaticUpdateURL { get; set; }
        public string AutomaticAlertURL { get; set; }
        public string WelcomeURL { get; set; }
        public string UserClass { get; set; }
        public string WidgetInstallationDateTime { get; set; }
        public string WidgetUpdateInterval { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string WSUserName { get; set; }
        public string WSPassword { get; set; }
        public string PreActAccessCode { get; set; }
        public int AlertInterval { get; set; }

        // do not use these variables. in general you can state this xml file as read only
        //no need to save back this xml file
        public string Var1 { get; set; }
        public string Var2 { get; set; }
        public string Var3 { get; set; }
        public string Var4 { get; set; }
        public string Var5 { get; set; }

        /// <summary>
        /// LoadFromXML never assigns this, so it is null on a loaded instance.
        /// </summary>
        public AboutDlgConfig AboutDlgConfig { get; set; }
        public string LastModifieddateTime { get; set; }

        /// <summary>
        /// Filled by LoadFromXML in the document order of the widgetitem elements; each item
        /// carries at most one of its three detail objects.
        /// </summary>
        public IList<WidgetItem> WidgetItems { get; set; }

        public string ActionUrl { get; set; }

        public bool SubscriptionExpired { get; set; }
        public int DisplayTheme { get; set; }
        public int OnlineStatusInterval { get; set; }
        public bool AutomaticUpdate { get; set; }
        public bool AutomaticMsgFlash { get; set; }
        public AutomaticUpdateCheck AutomaticUpdateCheck { get; set; }
        public string ProdName { get; set; }

        /// <summary>
        /// parse contents os the local config file with the supplied Path
        /// returns an populates insstance of class
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        public XMLConfigFile LoadFromXML(string xmlPath)
        {
            //read enctrypted xml file contents
            string fileContents = string.Empty;
            // Decryption runs before the try block, so anything DecryptFile throws reaches the
            // caller rather than being logged and turned into a null result.
            fileContents = Utility.EncryptionUtil.DecryptFile(xmlPath);

            XMLConfigFile objXmlConfig = null;

            try 
            {
                if (!string.IsNullOrEmpty(fileContents))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch DTDs or external entities that the
                    // decrypted text refers to, so parsing depends only on the text itself.
                    doc.XmlResolver = null;
                    doc.LoadXml(fileContents);

                    objXmlConfig = new XMLConfigFile();
                    // From this point on, objXmlConfig is already assigned. If any later step
                    // throws, the catch logs it and the caller gets null, not a partly filled
                    // object.
                    XmlNode objSelritecNode = doc.SelectSingleNode("iyogitoolbarconfig");
                    //load config details

                    objXmlConfig.LastModifieddateTime = objSelritecNode.SelectSingleNode("ModifieddateTime") == null ? string.Empty : objSelritecNode.SelectSingleNode("ModifieddateTime").InnerText;
                    // The root lookup above returns null when the document element has another
                    // name, and the first member access on it then throws, giving a null result.
                    // For DisplayTheme, a missing element gives 0 and "2" gives 2. Present but
                    // empty text makes Convert.ToInt32 throw a FormatException, so an empty
                    // DisplayTheme element makes the whole load return null.
                    objXmlConfig.DisplayTheme = objSelritecNode.SelectSingleNode("DisplayTheme") == null ? 0 : Convert.ToInt32(objSelritecNode.SelectSingleNode("DisplayTheme").InnerText);
                    // Unlike DisplayTheme, this also guards empty text: missing or "" both give 0,
                    // while non-numeric text such as "abc" still throws and aborts the load.
                    objXmlConfig.OnlineStatusInterval = objSelritecNode.SelectSingleNode("Online_Status_Interval") == null || string.IsNullOrEmpty(objSelritecNode.SelectSingleNode("Online_Status_Interval").InnerText) ? 0 : Convert.ToInt32(objSelritecNode.SelectSingleNode("Online_Status_Interval").InnerText);
                    
                    XmlNode autoUpdateNode = doc.SelectSingleNode("iyogitoolbarconfig/automatic_update");
                    if (autoUpdateNode != null)
                    {
                        // The state attribute must exist, because GetNamedItem returns null for a
                        // missing attribute and reading Value then throws, ending in a null
                        // result. Only the exact text "yes" gives true; "Yes" or "no" give false.
                        objXmlConfig.AutomaticUpdate = string.IsNullOrEmpty(autoUpdateNode.Attributes.GetNamedItem("state").Value) ? false : autoUpdateNode.Attributes.GetNamedItem("state").Value.Equals("yes") ? true : false;
                        // The schedule is set only when daily, monthly and atstartup are all
                        // present, and the first whose text is exactly "yes" wins in that order.
                        // For example, daily "no", monthly "yes", atstartup "yes" gives monthly.
                        // If none is "yes" the property keeps its default value.
                        if (autoUpdateNode.SelectSingleNode("daily") != null && autoUpdateNode.SelectSingleNode("monthly") != null && autoUpdateNode.SelectSingleNode("atstartup") != null)
                        {
                            if (autoUpdateNode.SelectSingleNode("daily").InnerText.Equals("yes"))
                            {
                                objXmlConfig.AutomaticUpdateCheck = Class.AutomaticUpdateCheck.daily;
                            }
                            else if (autoUpdateNode.SelectSingleNode("monthly").InnerText.Equals("yes"))
                            {
                                objXmlConfig.AutomaticUpdateCheck = Class.AutomaticUpdateCheck.monthly;
                            }
                            else if (autoUpdateNode.SelectSingleNode("atstartup").InnerText.Equals("yes"))
                            {
                                objXmlConfig.AutomaticUpdateCheck = Class.AutomaticUpdateCheck.atstartup;
                            }
                        }
                    }
                    objXmlConfig.ProdName = objSelritecNode.SelectSingleNode("Product_Name") == null ? string.Empty : objSelritecNode.SelectSingleNode("Product_Name").InnerText;
                    // Every occurrence of "3D" is removed wherever it appears in the name, and
                    // trimming and UTF-8 decoding follow in that order.
                    objXmlConfig.ProdName = objXmlConfig.ProdName.Replace("3D", "");
                    objXmlConfig.ProdName = Utility.Utility.DecodeFromUTF8(objXmlConfig.ProdName.Trim());

                    XmlNode msgCenterNode = doc.SelectSingleNode("iyogitoolbarconfig/Message_Center");
                                     
                    // MsgURL is empty when either the Message_Center element or its Message_URL
                    // child is missing.
                    objXmlConfig.MsgURL = msgCenterNode == null || msgCenterNode.SelectSingleNode("Message_URL") == null ? string.Empty : msgCenterNode.SelectSingleNode("Message_URL").InnerText;

                    XmlNode msgAutoUpdateNode = doc.SelectSingleNode("iyogitoolbarconfig/Message_Center/automatic_update");
                    if (msgAutoUpdateNode != null)
                    {
                        // Mirrors the update block above for message flashing: the state attribute
                        // must exist, only exact "yes" counts, and the daily, monthly, atstartup
                        // precedence applies only when all three children are present.
                        objXmlConfig.AutomaticMsgFlash = string.IsNullOrEmpty(msgAutoUpdateNode.Attributes.GetNamedItem("state").Value) ? false : msgAutoUpdateNode.Attributes.GetNamedItem("state").Value.Equals("yes") ? true : false;
                        if (msgAutoUpdateNode.SelectSingleNode("daily") != null && msgAutoUpdateNode.SelectSingleNode("monthly") != null && msgAutoUpdateNode.SelectSingleNode("atstartup") != null)
                        {
                            if (msgAutoUpdateNode.SelectSingleNode("daily").InnerText.Equals("yes"))
                            {
                                objXmlConfig.MessageFlashCheck = MessageFlashCheck.msg_daily;
                            }
                            else if (msgAutoUpdateNode.SelectSingleNode("monthly").InnerText.Equals("yes"))
                            {
                                objXmlConfig.MessageFlashCheck = MessageFlashCheck.msg_monthly;
                            }
                            else if (msgAutoUpdateNode.SelectSingleNode("atstartup").InnerText.Equals("yes"))
                            {
                                objXmlConfig.MessageFlashCheck = MessageFlashCheck.msg_atstartup;
                            }
                        }
                    }

                    // Same guard as Online_Status_Interval: missing or empty text gives 0, and
                    // non-numeric text throws.
                    objXmlConfig.AlertInterval = objSelritecNode.SelectSingleNode("Alert_Message_interval") == null || string.IsNullOrEmpty(objSelritecNode.SelectSingleNode("Alert_Message_interval").InnerText) ? 0 : Convert.ToInt32(objSelritecNode.SelectSingleNode("Alert_Message_interval").InnerText);
                    // SD_GUID feeds PreActGUID, which is separate from PreActAccessCode; that one
                    // is read from its own element further down.
                    objXmlConfig.PreActGUID = objSelritecNode.SelectSingleNode("SD_GUID") == null ? string.Empty : objSelritecNode.SelectSingleNode("SD_GUID").InnerText;

                    XmlNode valNode = doc.SelectSingleNode("iyogitoolbarconfig/validation");
                    // AccessCode is empty when either the validation element or its accesscode
                    // child is missing.
                    objXmlConfig.AccessCode = valNode == null || valNode.SelectSingleNode("accesscode") == null ? string.Empty : valNode.SelectSingleNode("accesscode").InnerText;
                    //load subscription details 

                    XmlNode subscriptionNode = doc.SelectSingleNode("iyogitoolbarconfig/validation/subscriptionlist/subscriptiDeatils");
                    // When this path is missing, SubscriptionDesc, SubscriptionCode and
                    // ProductCode stay null rather than empty, because the constructor does not
                    // initialise them.
                    if (subscriptionNode != null)
                    {
                        objXmlConfig.SubscriptionDesc = subscriptionNode.SelectSingleNode("subscriptiondes") == null ? string.Empty : subscriptionNode.SelectSingleNode("subscriptiondes").InnerText;
                        objXmlConfig.SubscriptionCode = subscriptionNode.SelectSingleNode("subscriptioncode") == null ? string.Empty : subscriptionNode.SelectSingleNode("subscriptioncode").InnerText;

                        //added to check whether user registered with widget
                        if (!string.IsNullOrEmpty(objXmlConfig.SubscriptionCode))
                        {
                            // The shared flag is only ever set to true here, so a file without a
                            // subscription code leaves whatever value MainObj already had. The web
                            // widget branch below reads this flag, so this step must stay ahead of
                            // the widget loop.
                            calnoTo.Utility.GlobalVariables.MainObj.SDRegistered = true;
                        }

                        objXmlConfig.ProductCode = subscriptionNode.SelectSingleNode("productCode") == null ? string.Empty : subscriptionNode.SelectSingleNode("productCode").InnerText;
                    }
                    // Installation date, user class and update interval are kept as raw strings
                    // with no parsing, so any text is accepted.
                    objXmlConfig.WidgetInstallationDateTime = objSelritecNode.SelectSingleNode("InstalltionDate") == null ? string.Empty : objSelritecNode.SelectSingleNode("InstalltionDate").InnerText;
                    objXmlConfig.UserClass = objSelritecNode.SelectSingleNode("userclass") == null ? string.Empty : objSelritecNode.SelectSingleNode("userclass").InnerText;
                    objXmlConfig.WidgetUpdateInterval = objSelritecNode.SelectSingleNode("WidgetUpdateInterval") == null ? string.Empty : objSelritecNode.SelectSingleNode("WidgetUpdateInterval").InnerText;

                    objXmlConfig.Var1 = objSelritecNode.SelectSingleNode("VAR1") == null ? string.Empty : objSelritecNode.SelectSingleNode("VAR1").InnerText;
                    objXmlConfig.Var2 = objSelritecNode.SelectSingleNode("VAR2") == null ? string.Empty : objSelritecNode.SelectSingleNode("VAR2").InnerText;
                    objXmlConfig.Var3 = objSelritecNode.SelectSingleNode("VAR3") == null ? string.Empty : objSelritecNode.SelectSingleNode("VAR3").InnerText;
                    objXmlConfig.Var4 = objSelritecNode.SelectSingleNode("VAR4") == null ? string.Empty : objSelritecNode.SelectSingleNode("VAR4").InnerText;
                    objXmlConfig.Var5 = objSelritecNode.SelectSingleNode("VAR5") == null ? string.Empty : objSelritecNode.SelectSingleNode("VAR5").InnerText;

                    // These contact fields go to the shared MainObj, not to the returned object.
                    // They are written even if a later step throws and the method returns null.
                    Utility.GlobalVariables.MainObj.Salutation = objSelritecNode.SelectSingleNode("Salutation") == null ? string.Empty : objSelritecNode.SelectSingleNode("Salutation").InnerText;


                    Utility.GlobalVariables.MainObj.FirstName = objSelritecNode.SelectSingleNode("FirstName") == null ? string.Empty : objSelritecNode.SelectSingleNode("FirstName").InnerText;
                    Utility.GlobalVariables.MainObj.LastName = objSelritecNode.SelectSingleNode("LastName") == null ? string.Empty : objSelritecNode.SelectSingleNode("LastName").InnerText;
                    Utility.GlobalVariables.MainObj.EMailAddress = objSelritecNode.SelectSingleNode("EmailAddress") == null ? string.Empty : objSelritecNode.SelectSingleNode("EmailAddress").InnerText;
                    Utility.GlobalVariables.MainObj.PhoneNumber = objSelritecNode.SelectSingleNode("PhoneNumber") == null ? string.Empty : objSelritecNode.SelectSingleNode("PhoneNumber").InnerText;
                    objXmlConfig.ActionUrl = objSelritecNode.SelectSingleNode("ActionURL") == null ? string.Empty : objSelritecNode.SelectSingleNode("ActionURL").InnerText;
                    // Case-sensitive test: only "y" gives true, so "Y" or "yes" give false. The
                    // widget flags below upper-case first and accept both "y" and "Y".
                    objXmlConfig.SubscriptionExpired = objSelritecNode.SelectSingleNode("SubscriptionExpired") == null ? false : Convert.ToBoolean(objSelritecNode.SelectSingleNode("SubscriptionExpired").InnerText.Equals("y") ? true : false);

                    XmlNode valAuth = doc.SelectSingleNode("iyogitoolbarconfig/UserAuthentication");
                    // When UserAuthentication is absent, UserName keeps the constructor's
                    // "UserName" and the other three stay null; when it is present, a missing
                    // child becomes an empty string.
                    if (valAuth != null)
                    {
                        objXmlConfig.UserName = valAuth.SelectSingleNode("UserName") == null ? string.Empty : valAuth.SelectSingleNode("UserName").InnerText;
                        objXmlConfig.Password = valAuth.SelectSingleNode("Password") == null ? string.Empty : valAuth.SelectSingleNode("Password").InnerText;
                        objXmlConfig.WSUserName = valAuth.SelectSingleNode("WS_UserName") == null ? string.Empty : valAuth.SelectSingleNode("WS_UserName").InnerText;
                        objXmlConfig.WSPassword = valAuth.SelectSingleNode("WS_Password") == null ? string.Empty : valAuth.SelectSingleNode("WS_Password").InnerText;
                    }
                    // Same case-sensitive rule as SubscriptionExpired: only "y" gives true.
                    objXmlConfig.IsDemoVer = objSelritecNode.SelectSingleNode("IS_DEMO_VERSION") == null ? false : Convert.ToBoolean(objSelritecNode.SelectSingleNode("IS_DEMO_VERSION").InnerText.Equals("y") ? true : false);
                    objXmlConfig.PreActAccessCode = objSelritecNode.SelectSingleNode("PreActAccessCode") == null ? string.Empty : objSelritecNode.SelectSingleNode("PreActAccessCode").InnerText;

                    objXmlConfig.WelcomeURL = objSelritecNode.SelectSingleNode("WelcomeUrl") == null ? string.Empty : objSelritecNode.SelectSingleNode("WelcomeUrl").InnerText;

                    // When no widgetitem elements match, the loop body never runs and WidgetItems
                    // becomes an empty list.
                    XmlNodeList widgetNodes = doc.SelectNodes("iyogitoolbarconfig/widgtlist/widgetitem");
                    if (widgetNodes != null)
                    {
                        List<WidgetItem> list = new List<WidgetItem>();
                        foreach (XmlNode widgetNode in widgetNodes)
                        {
                            WidgetItem item = new WidgetItem();
                            item.ID = widgetNode.SelectSingleNode("id") == null ? 0 : Convert.ToDouble(widgetNode.SelectSingleNode("id").InnerText);
                            item.ExecutionMode = widgetNode.SelectSingleNode("ExecutionMode") == null ? string.Empty : widgetNode.SelectSingleNode("ExecutionMode").InnerText;
                            // Name and details are UTF-8 decoded, while icon and URL fields below
                            // are URL-unescaped instead, so "%20" becomes a space.
                            item.Name = widgetNode.SelectSingleNode("name") == null ? string.Empty : Utility.Utility.DecodeFromUTF8(widgetNode.SelectSingleNode("name").InnerText);
                            item.WidgetDetails = widgetNode.SelectSingleNode("WidgetDetails")==null ? string.Empty : Utility.Utility.DecodeFromUTF8(widgetNode.SelectSingleNode("WidgetDetails").InnerText);
                            // The mode is trimmed before comparison, so surrounding whitespace
                            // does not matter. A mode matching none of the three constants still
                            // yields an item, with only ID, name, details and mode set and all
                            // three detail objects null.
                            if (item.ExecutionMode.Trim().Equals(Utility.GlobalConstants.WIDGETYPE_STATIC))
                            {
                                item.clsWidgetStatic = new WIDGET_STATIC();
                                // Static widgets read only their two icons and a status; installer
                                // codes and product code stay null.
                                item.Iconfile = widgetNode.SelectSingleNode("iconfile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("iconfile").InnerText);
                                item.SecIconfile = widgetNode.SelectSingleNode("Sec_iconfile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("Sec_iconfile").InnerText);
                                item.clsWidgetStatic.Status = widgetNode.SelectSingleNode("status") == null ? string.Empty : widgetNode.SelectSingleNode("status").InnerText;
                            }
                            else if (item.ExecutionMode.Trim().Equals(Utility.GlobalConstants.WIDGETYPE_EXEC))
                            {
                                item.clsWidgetExe = new WIDGET_EXECUTABLE();
                                item.MasterInstallerCode = widgetNode.SelectSingleNode("MasterInstallerCode") == null ? string.Empty : widgetNode.SelectSingleNode("MasterInstallerCode").InnerText;
                                item.InstallerCode = widgetNode.SelectSingleNode("InstallerCode") == null ? string.Empty : widgetNode.SelectSingleNode("InstallerCode").InnerText;
                                item.Iconfile = widgetNode.SelectSingleNode("iconfile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("iconfile").InnerText);
                                item.SecIconfile = widgetNode.SelectSingleNode("Sec_iconfile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("Sec_iconfile").InnerText);
                                // Primary and secondary setup URLs are unescaped the same way as
                                // the icon fields.
                                item.clsWidgetExe.SetupFileUrl = widgetNode.SelectSingleNode("SetupFile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("SetupFile").InnerText);
                                item.clsWidgetExe.SecSetupFileUrl = widgetNode.SelectSingleNode("Sec_SetupFile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("Sec_SetupFile").InnerText);

                                item.Productcode = widgetNode.SelectSingleNode("Productcode") == null ? string.Empty : widgetNode.SelectSingleNode("Productcode").InnerText;
                                item.clsWidgetExe.InstallFolderPath = widgetNode.SelectSingleNode("InstallFolder") == null ? string.Empty : widgetNode.SelectSingleNode("InstallFolder").InnerText;
                                // Flags in this branch are upper-cased before the test, so "y" and
                                // "Y" give true; anything else, including "yes", gives false, and
                                // a missing element gives false.
                                item.clsWidgetExe.AbsolutePath = widgetNode.SelectSingleNode("AbsolutePath") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("AbsolutePath").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.ExecutionPath = widgetNode.SelectSingleNode("ExecutionPath") == null ? string.Empty : widgetNode.SelectSingleNode("ExecutionPath").InnerText;
                                item.clsWidgetExe.CommandLine = widgetNode.SelectSingleNode("CommandLine") == null ? string.Empty : widgetNode.SelectSingleNode("CommandLine").InnerText;
                                item.clsWidgetExe.UninstallExeName = widgetNode.SelectSingleNode("UninstallExeName") == null ? string.Empty : widgetNode.SelectSingleNode("UninstallExeName").InnerText;
                                item.clsWidgetExe.UninstallCommandLine = widgetNode.SelectSingleNode("UninstallCommandLine") == null ? string.Empty : widgetNode.SelectSingleNode("UninstallCommandLine").InnerText;
                                item.clsWidgetExe.RunAtStartup = widgetNode.SelectSingleNode("RunAtStartup") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("RunAtStartup").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.Version = widgetNode.SelectSingleNode("Version") == null ? string.Empty : widgetNode.SelectSingleNode("Version").InnerText;
                                // The numeric fields here (ComponentSize, SuccessCode,
                                // NoOfRetries, InstallRegistryKey) turn a missing element into 0,
                                // but empty or non-numeric text throws and aborts the whole load.
                                item.clsWidgetExe.ComponentSize = widgetNode.SelectSingleNode("ComponentSize") == null ? 0 : Convert.ToInt64(widgetNode.SelectSingleNode("ComponentSize").InnerText);
                                item.clsWidgetExe.InstallerStatus = widgetNode.SelectSingleNode("InstallerStatus") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("InstallerStatus").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.SuccessCode = widgetNode.SelectSingleNode("SuccessCode") == null ? 0 : Convert.ToInt32(widgetNode.SelectSingleNode("SuccessCode").InnerText);
                                item.clsWidgetExe.IsDynamicURL = widgetNode.SelectSingleNode("isDynamic") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("isDynamic").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.DynamicFileName = widgetNode.SelectSingleNode("dynamicFileName") == null ? string.Empty : widgetNode.SelectSingleNode("dynamicFileName").InnerText;
                                item.clsWidgetExe.InactiveURL = widgetNode.SelectSingleNode("InactiveURL") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("InactiveURL").InnerText);
                                item.clsWidgetExe.CurrentDownloadStatus = widgetNode.SelectSingleNode("CurrentDownloadStatus") == null ? string.Empty : widgetNode.SelectSingleNode("CurrentDownloadStatus").InnerText;
                                item.clsWidgetExe.Retries = widgetNode.SelectSingleNode("NoOfRetries") == null ? 0 : Convert.ToInt32(widgetNode.SelectSingleNode("NoOfRetries").InnerText);
                                item.clsWidgetExe.UninstallStatus = widgetNode.SelectSingleNode("UninstallStatus") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("UninstallStatus").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.RebootAfterInstall = widgetNode.SelectSingleNode("RestartOnInstall") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("RestartOnInstall").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.RebootAfterUnInstall = widgetNode.SelectSingleNode("RestartOnUnInstall") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("RestartOnUnInstall").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetExe.Retained = widgetNode.SelectSingleNode("IsRetained") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsRetained").InnerText.ToUpper().Equals("Y") ? true : false);
                                // A missing element stores 0 here, replacing the constructor's
                                // default of 1.
                                item.clsWidgetExe.InstallRegistryKey = widgetNode.SelectSingleNode("InstallRegistryKey") == null ? 0 : Convert.ToInt32(widgetNode.SelectSingleNode("InstallRegistryKey").InnerText);
                                item.clsWidgetExe.InstallRegistrySubKey = widgetNode.SelectSingleNode("InstallRegistrySubKey") == null ? string.Empty : widgetNode.SelectSingleNode("InstallRegistrySubKey").InnerText;
                                // After the registry values, Dragable is the one flag in this
                                // branch that defaults to true when missing. The others default to
                                // false, including IsX64Compliant, whose constructor default of
                                // true is replaced.
                                item.clsWidgetExe.InstallRegistryValue = widgetNode.SelectSingleNode("InstallRegistryValue") == null ? string.Empty : widgetNode.SelectSingleNode("InstallRegistryValue").InnerText;
                                //item.IsDragable
                                item.IsDragable = widgetNode.SelectSingleNode("Dragable") == null ? true : Convert.ToBoolean(widgetNode.SelectSingleNode("Dragable").InnerText.ToUpper().Equals("Y") ? true : false);
                                //item.IsAllowedAfterSubsExpire
                                item.IsAllowedAfterSubsExpire = widgetNode.SelectSingleNode("AllowPostSubscription") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("AllowPostSubscription").InnerText.ToUpper().Equals("Y") ? true : false);
                                //item.IsHidden
                                item.IsHidden = widgetNode.SelectSingleNode("IsHidden") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsHidden").InnerText.ToUpper().Equals("Y") ? true : false);
                                //IsX64Complaint
                                item.clsWidgetExe.IsX64Compliant = widgetNode.SelectSingleNode("IsX64Compliant") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsX64Compliant").InnerText.ToUpper().Equals("Y") ? true : false);
                                // Each branch stores the status element in its own detail object,
                                // so the same element lands in a different place per mode.
                                item.clsWidgetExe.Status = widgetNode.SelectSingleNode("status") == null ? string.Empty : widgetNode.SelectSingleNode("status").InnerText;
                            }
                            else if (item.ExecutionMode.Trim().Equals(Utility.GlobalConstants.WIDGETYPE_WEB))
                            {
                                // Web widgets share the installer, icon and product fields with
                                // the executable branch but fill a WIDGET_WEBURL instead.
                                item.clsWidgetURL = new WIDGET_WEBURL();
                                item.MasterInstallerCode = widgetNode.SelectSingleNode("MasterInstallerCode") == null ? string.Empty : widgetNode.SelectSingleNode("MasterInstallerCode").InnerText;
                                item.InstallerCode = widgetNode.SelectSingleNode("InstallerCode") == null ? string.Empty : widgetNode.SelectSingleNode("InstallerCode").InnerText;
                                item.Iconfile = widgetNode.SelectSingleNode("iconfile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("iconfile").InnerText);
                                item.SecIconfile = widgetNode.SelectSingleNode("Sec_iconfile") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("Sec_iconfile").InnerText);
                                item.Productcode = widgetNode.SelectSingleNode("Productcode") == null ? string.Empty : widgetNode.SelectSingleNode("Productcode").InnerText;

                                item.clsWidgetURL.TargetURL = widgetNode.SelectSingleNode("targeturl") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("targeturl").InnerText);
                                // A missing accessright element gives false, replacing the
                                // constructor's default of true.
                                item.clsWidgetURL.AccessRight = widgetNode.SelectSingleNode("accessright") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("accessright").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetURL.AccessRightActionURL = widgetNode.SelectSingleNode("action_rights") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("action_rights").InnerText);
                                item.clsWidgetURL.Version = widgetNode.SelectSingleNode("Version") == null ? string.Empty : widgetNode.SelectSingleNode("Version").InnerText;

                                // Version and InactiveURL here are separate from the executable
                                // branch's fields of the same names, since they live on
                                // WIDGET_WEBURL.
                                item.clsWidgetURL.InactiveURL = widgetNode.SelectSingleNode("InactiveURL") == null ? string.Empty : Uri.UnescapeDataString(widgetNode.SelectSingleNode("InactiveURL").InnerText);

                                item.clsWidgetURL.IsRetained = widgetNode.SelectSingleNode("IsRetained") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsRetained").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetURL.MessageWidget = widgetNode.SelectSingleNode("IsMessageApp") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsMessageApp").InnerText.ToUpper().Equals("Y") ? true : false);
                                // Written with || rather than a conditional, but the result
                                // matches the executable branch: missing gives true, otherwise
                                // only "Y" after upper-casing.
                                item.IsDragable = widgetNode.SelectSingleNode("Dragable") == null || Convert.ToBoolean(widgetNode.SelectSingleNode("Dragable").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.IsAllowedAfterSubsExpire = widgetNode.SelectSingleNode("AllowPostSubscription") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("AllowPostSubscription").InnerText.ToUpper().Equals("Y") ? true : false);

                                item.clsWidgetURL.IsSecure = widgetNode.SelectSingleNode("IsSecure") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsSecure").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.IsHidden = widgetNode.SelectSingleNode("IsHidden") == null ? false : Convert.ToBoolean(widgetNode.SelectSingleNode("IsHidden").InnerText.ToUpper().Equals("Y") ? true : false);
                                item.clsWidgetURL.Status = widgetNode.SelectSingleNode("status") == null ? string.Empty : widgetNode.SelectSingleNode("status").InnerText;

                                // IsActivateNow changes only when the element exists, and then
                                // needs both the shared registration flag and a "y" or "Y" value.
                                // For example, "Y" with SDRegistered false still gives false, and
                                // a missing element keeps the constructor's false.
                                if (widgetNode.SelectSingleNode("IsActivateNow") != null)
                                {
                                    item.IsActivateNow = Utility.GlobalVariables.MainObj.SDRegistered && Convert.ToBoolean(widgetNode.SelectSingleNode("IsActivateNow").InnerText.ToUpper().Equals("Y") ? true : false);
                                }
                            }
                            // Every widgetitem element becomes one list entry, whatever its mode.
                            list.Add(item);
                        }
                        objXmlConfig.WidgetItems = list;
                    }
                }
            }
            catch (Exception exp)
            {
                // Frame 1 is the caller of LoadFromXML, so LineNo is the caller's line, or 0 when
                // no line information is available, not the line that threw.
                StackFrame sf = new StackFrame(1, true);
                string ClassName = this.GetType().Name;
                int LineNo = sf.GetFileLineNumber();
                string MethodName = MethodBase.GetCurrentMethod().Name;
                // The logged text is the exception message, then line number, method name and
                // class name on one line, then the exception source.
                string message = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}",
                        exp.Message, LineNo, MethodName, ClassName, exp.Source);
                Utility.LogManager.WriteToFile(message, Utility.LOG_TYPE.LOG_TYPE_EXCEPTION);
                objXmlConfig = null;
            }

            // The result is null when the file was empty or an exception was logged, and
            // complete otherwise.
            return objXmlConfig;
        }
        /// <summary>
        /// MsgURL, MessageFlashCheck and PreActGUID are filled by LoadFromXML's message-center and
        /// SD_GUID steps. XMLpath is never set by the loader and stays null unless a caller assigns
        /// it.
        /// </summary>
        public string MsgURL { get; set; }
        public MessageFlashCheck MessageFlashCheck { get; set; }
        public string PreActGUID { get; set; }
        public string XMLpath { get; set; }
        #endregion
}

    /// <summary>
    /// Detail object for widgets whose mode matches WIDGETYPE_WEB; only the web branch of
    /// LoadFromXML fills it.
    /// </summary>
    public class WIDGET_WEBURL
    {
        //constructor
        public WIDGET_WEBURL()
        {
            // AccessRight starts true, but LoadFromXML sets it false when the accessright element
            // is missing, so the true default applies only to objects built elsewhere.
            AccessRight = true;
            IsRetained = false;
            MessageWidget = false;
        }
        //properties
        public string Version { get; set; }
        public string InactiveURL { get; set; }
        public string Status { get; set; }
        public bool IsRetained { get; set; }
        public string TargetURL { get; set; }
        public string AccessRightActionURL { get; set; }
        public bool AccessRight { get; set; }
        public bool MessageWidget { get; set; }
        //new item
        public bool IsSecure { get; set; }

    }
    /// <summary>
    /// Detail object for installable widgets. The loader fills every member except UpdateVersion,
    /// Remove, ComponentName and IconfileUrl, which keep their constructor values or null.
    /// </summary>
    public class WIDGET_EXECUTABLE
    {
        //constructor
        public WIDGET_EXECUTABLE()
        {
            UpdateVersion = false;
            Retained = false;
            Retries = 0;
            // LoadFromXML replaces this with 0 when InstallRegistryKey is missing, a value outside
            // the listed scopes.
            InstallRegistryKey = 1;
            Remove = false;
            // The loader overwrites this with false whenever the IsX64Compliant element is
            // missing, so true survives only on objects not built by LoadFromXML.
            IsX64Compliant = true;
            IsDynamicURL = false;
        }
        //properties
        public string SetupFileUrl { get; set; }
        public string SecSetupFileUrl { get; set; }
        public string InstallFolderPath { get; set; }
        public string ExecutionPath { get; set; }
        public string CommandLine { get; set; }
        public string UninstallExeName { get; set; }
        public string UninstallCommandLine { get; set; }
        public bool RunAtStartup { get; set; }
        public string Version { get; set; }
        public int SuccessCode { get; set; }
        public long ComponentSize { get; set; }
        public bool InstallerStatus { get; set; }
        public bool AbsolutePath { get; set; }
        public string CurrentDownloadStatus { get; set; }
        public bool UninstallStatus { get; set; }
        public int Retries { get; set; }
        public string Status { get; set; }
        public bool RebootAfterInstall { get; set; }
        public bool RebootAfterUnInstall { get; set; }
        /**
         * Registre scope for checking already installed
         * software
         * 1 HKEY_CURRENT_USER;
         * 2 HKEY_CLASSES_ROOT;
         * 3 HKEY_LOCAL_MACHINE;
         * 4 HKEY_USERS;
         * 5 HKEY_CURRENT_CONFIG;
         */
        public int InstallRegistryKey { get; set; }
        public string InstallRegistrySubKey { get; set; }
        public string InstallRegistryValue { get; set; }
        public bool IsX64Compliant { get; set; }
        public bool IsDynamicURL { get; set; }
        public string DynamicFileName { get; set; }
        public string ComponentName { get; set; }
        public string IconfileUrl { get; set; }
        public string InactiveURL { get; set; }
        public bool UpdateVersion { get; set; }
        public bool Remove { get; set; }
        public bool Retained { get; set; }
    }

    /// <summary>
    /// Detail object for static widgets, holding only a status.
    /// </summary>
    public class WIDGET_STATIC
    {
        //constructor
        public WIDGET_STATIC()
        {
            // Status starts empty so it is never null on a new instance; the loader then
            // overwrites it with the status element or an empty string.
            this.Status = string.Empty;
        }
        public string Status { get; set; }
    }

    /// <summary>
    /// a new type named widget item has been introduced
    /// which contains options like dragable, hidden and so on
    /// 
    /// </summary>
    public class WidgetItem
    {
        //constructor
        public WidgetItem()
        {
            // UpdatIconFile, EnumUpdate, DragOptionUpdated and HiddenOptionUpdated are not read
            // from XML, so loaded items keep these starting values.
            this.UpdatIconFile = false;
            this.EnumUpdate = Class.enum_Update.UPDATE_NONE;
            // IsDragable starts true, which matches the loader's default for a missing Dragable
            // element; static widgets never read that element and keep true.
            this.IsDragable = true;
            this.IsHidden = false;
            this.IsAllowedAfterSubsExpire = false;
            this.DragOptionUpdated = false;
            this.HiddenOptionUpdated = false;
            this.IsActivateNow = false;
        }
        public double ID { get; set; }
        public string Name { get; set; }
        public string WidgetDetails { get; set; }
        public string Iconfile { get; set; }
        public string SecIconfile { get; set; }
        public string ExecutionMode { get; set; }
        public string MasterInstallerCode { get; set; }
        public string InstallerCode { get; set; }
        public string Productcode { get; set; }
        //new item in xml
        public bool IsDragable { get; set; }
        public bool IsHidden { get; set; }
        public bool UpdatIconFile { get; set; }
        public bool IsAllowedAfterSubsExpire { get; set; }
        public bool DragOptionUpdated { get; set; }
        public bool HiddenOptionUpdated { get; set; }

        public enum_Update EnumUpdate { get; set; }
        /// <summary>
        /// Only the detail object matching ExecutionMode is set by the loader. The other two stay
        /// null, and all three are null for an unrecognised mode, so callers must check the mode or
        /// null before using them.
        /// </summary>
        public WIDGET_WEBURL clsWidgetURL { get; set; }
        public WIDGET_EXECUTABLE clsWidgetExe { get; set; }
        public WIDGET_STATIC clsWidgetStatic { get; set; }

        //ActivateNow attribute
        public bool IsActivateNow { get; set; }
    }

    /// <summary>
    /// Settings of the about dialog; nothing reads a member of it yet.
    /// </summary>
    public class AboutDlgConfig
    {
    }

    /// <summary>
    /// Four strings, each set to empty in the constructor so none is null on a new instance.
    /// </summary>
    public class InputUserData
    {
        public string StatusCode { get; set; }
        public string StatusMsg { get; set; }
        public string ProductName { get; set; }
        public string AccessCode { get; set; }

        //constructor a default values for DotNet Web service
        public InputUserData()
        {
            this.StatusCode = string.Empty;
            this.StatusMsg = string.Empty;
            this.ProductName = string.Empty;
            this.AccessCode = string.Empty;
        }
    }
}
