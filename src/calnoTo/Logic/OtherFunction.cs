/*
 * Adds one widgetitem element for each widget in the global settings to an encrypted XML settings
 * file. The file is decrypted to text with EncryptionUtil, parsed, extended under
 * iyogitoolbar_user_settings/widgetlist, saved back as plain XML and then re-encrypted in place.
 * Executable-mode widgets get six extra child elements that describe how to run them. Any
 * exception is logged through LogManager and not rethrown, so a caller cannot tell whether the
 * file changed.
 */
using System;
using System.Xml;
using calnoTo.Class;
using calnoTo.Utility;

namespace calnoTo.Logic
{
    public class OtherFunction
    {
        /// <summary>
        /// The lock object is private and static, so it only orders calls that go through this
        /// class.
        /// </summary>
        private static readonly object lockObj = new object();

        public static void WriteWidgetItems(string filePath)
        {
            try
            {
                // filePath must already hold a file encrypted by EncryptionUtil, and a missing
                // file or text that is not well-formed XML ends in the catch block with nothing
                // written.
                string rawXmlData = EncryptionUtil.DecryptFile(filePath);
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(rawXmlData);
                // Existing children of widgetlist are not removed or matched by id: each call
                // appends one new element for each item in the list.
                foreach (WidgetItem _widgetItem in GlobalVariables.MainObj.AppSetting.XMLConfigFileData.WidgetItems)
                {
                    XmlNode widgetItemNode;
                    XmlNode idNode;
                    XmlNode nameNode;
                    XmlNode typeNode;
                    XmlNode enableNode;
                    widgetItemNode = xDoc.CreateElement("widgetitem");
                    idNode = xDoc.CreateElement("id");
                    nameNode = xDoc.CreateElement("name");
                    typeNode = xDoc.CreateElement("type");
                    enableNode = xDoc.CreateElement("enable");
                    idNode.InnerText = _widgetItem.ID.ToString();
                    nameNode.InnerText = Utility.Utility.EncodeToUTF8(_widgetItem.Name);
                    typeNode.InnerText = _widgetItem.ExecutionMode;
                    // The enable child is always "yes", and the item itself is not consulted.
                    enableNode.InnerText = "yes";
                    widgetItemNode.AppendChild(idNode);
                    widgetItemNode.AppendChild(nameNode);
                    widgetItemNode.AppendChild(typeNode);
                    widgetItemNode.AppendChild(enableNode);
                    // ExecutionMode is compared with the exec constant, and a null ExecutionMode
                    // throws here, which abandons the whole write through the catch block.
                    if (_widgetItem.ExecutionMode.Equals(Utility.GlobalConstants.WIDGETYPE_EXEC))
                    {
                        //Need to write the executable widget Data onto the xml.
                        XmlNode absoluteNode;
                        XmlNode installFolderNode;
                        XmlNode executionPathNode;
                        XmlNode commandLineNode;
                        XmlNode runAtStartupNode;
                        XmlNode dontRemindAtStartupNode;

                        absoluteNode = xDoc.CreateElement("AbsolutePath");
                        installFolderNode = xDoc.CreateElement("InstallFolder");
                        executionPathNode = xDoc.CreateElement("ExecutionPath");
                        commandLineNode = xDoc.CreateElement("CommandLine");
                        runAtStartupNode = xDoc.CreateElement("RunAtStartup");
                        dontRemindAtStartupNode = xDoc.CreateElement("DontRemindAgain");


                        // The AbsolutePath flag is stored as "y" or "n", while RunAtStartup and
                        // DontRemindAgain are always written as "n".
                        if (_widgetItem.clsWidgetExe.AbsolutePath)
                        {
                            absoluteNode.InnerText = "y";
                        }
                        else
                        {
                            absoluteNode.InnerText = "n";
                        }

                        installFolderNode.InnerText = _widgetItem.clsWidgetExe.InstallFolderPath;
                        executionPathNode.InnerText = _widgetItem.clsWidgetExe.ExecutionPath;
                        commandLineNode.InnerText = _widgetItem.clsWidgetExe.CommandLine;
                        runAtStartupNode.InnerText = "n";
                        dontRemindAtStartupNode.InnerText = "n";

                        widgetItemNode.AppendChild(absoluteNode);
                        widgetItemNode.AppendChild(installFolderNode);
                        widgetItemNode.AppendChild(executionPathNode);
                        widgetItemNode.AppendChild(commandLineNode);
                        widgetItemNode.AppendChild(runAtStartupNode);
                        widgetItemNode.AppendChild(dontRemindAtStartupNode);

                    }
                    // If the file lacks iyogitoolbar_user_settings/widgetlist, SelectSingleNode
                    // returns null and AppendChild throws, so nothing is saved.
                    xDoc.SelectSingleNode("iyogitoolbar_user_settings/widgetlist").AppendChild(widgetItemNode);
                }
                // Save writes plain XML to filePath, and EncryptFile then reads, deletes and
                // rewrites that same file encrypted, so the order matters. Holding the lock across
                // both steps keeps another call of this method from saving between them.
                lock (lockObj)
                {
                    xDoc.Save(filePath);
                    EncryptionUtil.EncryptFile(filePath);
                }
            }
            catch (Exception ex)
            {
                // Frame 1 is the method that called WriteWidgetItems, so the logged line number is
                // the caller's, and it is 0 when no symbol file is available.
                var stackTrace = new System.Diagnostics.StackFrame(1, true);
                string className = "Utility";
                int lineNUmber = stackTrace.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                // Each log entry holds the message, then the line number, method name and class
                // label on one line, then the exception's Source.
                string message = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNUmber, methodName, className, ex.Source);
                Utility.LogManager.WriteToFile(message, Utility.LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
        }
    }
}
