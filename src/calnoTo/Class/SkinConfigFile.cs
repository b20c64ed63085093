/*
 * Reads the skin list from an XML file into a SkinConfigFile that holds one SkinItem per SkinItem
 * element. LoadFromXML builds and returns a new object rather than filling the one it is called
 * on. Any exception it meets is written to the log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using calnoTo.Utility;
using System.Diagnostics;

namespace calnoTo.Class
{
    public class SkinConfigFile
    {
        public SkinConfigFile()
        { }
        public IList<SkinItem> SkinItems { get; set; }
        /// <summary>
        /// Returns null when xmlPath is null or empty, or when the file fails to load. If an error
        /// comes after the new object exists, that object is returned with SkinItems still null.
        /// </summary>
        public SkinConfigFile LoadFromXML(string xmlPath)
        {
            SkinConfigFile cfgfile = null;
            try
            {
                if (!string.IsNullOrEmpty(xmlPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(xmlPath);
                    cfgfile = new SkinConfigFile();
                    XmlNodeList skinData = doc.SelectNodes("Skinconfig/SkinList/SkinItem");
                    if (skinData != null)
                    {
                       IList<SkinItem> list = new List<SkinItem>();
                       foreach (XmlNode node in skinData)
                       {
                          SkinItem skinItem = new SkinItem();
                          // A SkinItem element with no SkinName child is still added, with an
                          // empty name.
                          skinItem.SkinName = (node.SelectSingleNode("SkinName")==null)? string.Empty: Utility.Utility.DecodeFromUTF8(node.SelectSingleNode("SkinName").InnerText);
                          list.Add(skinItem);
                       }
                       cfgfile.SkinItems = list;
                     }
                }
            }                
            catch (System.Exception e)
            {
                // Frame 1 is the caller of this method, so the logged line number belongs to the
                // caller. It is 0 when no debug symbols are available.
                StackFrame f = new StackFrame(1, true);
                string sCurClass = GetType().Name;
                int iLine = f.GetFileLineNumber();
                string sCurFunc = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string strexception;
                strexception = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", e.Message, iLine.ToString(), sCurFunc, sCurClass, e.Source);
                LogManager.WriteToFile(strexception, LOG_TYPE.LOG_TYPE_EXCEPTION);
            }
            return cfgfile;
        }
    }
    public class SkinItem
    {
        public SkinItem()
        {}
        public string SkinName { get; set; }
    }
}
