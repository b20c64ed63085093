/*
 * Holds one dock widget entry as read from the user settings file: an id, name, type and enable
 * flag for every widget, plus a target URL for user-defined widgets and launch details for
 * executables. The constructor starts each entry as a disabled predefined widget with id 0.
 */
using System;
using System.Xml.Serialization;

namespace calnoTo.Class
{
    public class WidgetItemSetting
    {
        public WidgetItemSetting()
        {
            DbID = 0;
            Enable = false;
            Type = DockItemType.predefine;
        }

        public double DbID { get; set; }

        public string Name { get; set; }

        public bool Enable { get; set; }

        public string TargetUrl { get; set; }

        public DockItemType Type { get; set; }

        public bool AbsolutePath { get; set; }

        public string RunAtStartup { get; set; }

        public string InstallFolder { get; set; }

        public string ExectionPath { get; set; }

        public string CmdLineParam { get; set; }

        public int InstallerCode { get; set; }

        public bool DontRemindSet { get; set; }
    }
}
