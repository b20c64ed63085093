/*
 * Declared as a class, not an interface, it gathers display state for dock items: icon, name,
 * enable and visibility flags, item type and status, and a link to a WidgetItem.
 * DisplayStaticWidget derives from it.
 */
using calnoTo.Class;

namespace calnoTo.Interface
{
    public class IDisplayableWidgetItem
    {
        public string Icon { get; set; }
        public string IconPath { get; set; }
        public string Name { get; set; }
        public bool Enable { get; set; }
        public bool IsActive { get; set; }
        public int ID { get; set; }
        public WidgetItem WidgetItem { get; set; }
        public bool Hidden { get; set; }
        public bool Reload { get; set; }
        public DockItemType ItemType { get; set; }
        public DockItemStatus ItemStatus { get; set; }
        public bool IsWidgetHidden { get; set; }
    }
}
