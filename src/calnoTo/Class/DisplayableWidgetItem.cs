/*
 * A plain property bag that implements IDisplayableWidgetItem: each interface property reads and
 * writes one private field. The second constructor copies every property from another
 * IDisplayableWidgetItem, so later edits to the copy's own fields leave the source unchanged,
 * although WidgetItem is assigned to the copy and not cloned.
 */
using calnoTo.Utility;
using calnoTo.Interface;

namespace calnoTo.Class
{
    public class DisplayableWidgetItem:IDisplayableWidgetItem
    {      
        /// <summary>
        /// Strings start empty rather than null, so a default-constructed item returns "" for Icon,
        /// IconPath and Name until they are set, though they can still be set to null.
        /// </summary>
        private string icon = string.Empty;
        private string iconPath = string.Empty;
        private string name = string.Empty;
        /// <summary>
        /// These default(...) initializers equal what the runtime assigns anyway: false, 0, and the
        /// enum member with value 0, or plain 0 if the enum declares no such member.
        /// </summary>
        private bool enable = default(bool);
        private bool isActive = default(bool);
        private int id = default(int);
        /// <summary>
        /// A default-constructed item leaves this null, and only the setter or the copy constructor
        /// fills it.
        /// </summary>
        private WidgetItem widgetItem;
        private bool hidden = default(bool);
        private bool reload = default(bool);
        private DockItemType itemType = default(DockItemType);
        private DockItemStatus itemStatus = default(DockItemStatus);
        private bool isWidgetHidden = default(bool);

        public DisplayableWidgetItem()
        {
        }
        /// <summary>
        /// Copies each of the twelve properties through the setters, and a null argument throws
        /// NullReferenceException at the first read. A property added to IDisplayableWidgetItem
        /// must also be copied here, or copies keep its default value.
        /// </summary>
        public DisplayableWidgetItem(IDisplayableWidgetItem iDisplayableWidgetItem)
        {
            this.Icon = iDisplayableWidgetItem.Icon;
            this.IconPath = iDisplayableWidgetItem.IconPath;
            this.Name = iDisplayableWidgetItem.Name;
            this.Enable = iDisplayableWidgetItem.Enable;
            this.IsActive = iDisplayableWidgetItem.IsActive;
            this.ID = iDisplayableWidgetItem.ID;
            this.WidgetItem = iDisplayableWidgetItem.WidgetItem;
            this.Hidden = iDisplayableWidgetItem.Hidden;
            this.Reload = iDisplayableWidgetItem.Reload;
            this.ItemType = iDisplayableWidgetItem.ItemType;
            this.ItemStatus = iDisplayableWidgetItem.ItemStatus;
            this.IsWidgetHidden = iDisplayableWidgetItem.IsWidgetHidden;
        }
        #region IDisplayableWidgetItem Members

        /// <summary>
        /// Like every accessor below, this stores and returns the field with no validation or
        /// change notification, so null and any int or enum value are accepted.
        /// </summary>
        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
            }
        }

        public string IconPath
        {
            get
            {
                return this.iconPath;
            }
            set
            {
                this.iconPath = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public bool Enable
        {
            get
            {
                return this.enable;
            }
            set
            {
                this.enable = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                this.isActive = value;
            }
        }

        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public WidgetItem WidgetItem
        {
            get
            {
                return this.widgetItem;
            }
            set
            {
                this.widgetItem = value;
            }
        }

        public bool Hidden
        {
            get
            {
                return this.hidden;
            }
            set
            {
                this.hidden = value;
            }
        }

        public bool Reload
        {
            get
            {
                return this.reload;
            }
            set
            {
                this.reload = value;
            }
        }

        public DockItemType ItemType
        {
            get
            {
                return this.itemType;
            }
            set
            {
                this.itemType = value;
            }
        }

        public DockItemStatus ItemStatus
        {
            get
            {
                return this.itemStatus;
            }
            set
            {
                this.itemStatus = value;
            }
        }

        public bool IsWidgetHidden
        {
            get
            {
                return this.isWidgetHidden;
            }
            set
            {
                this.isWidgetHidden = value;
            }
        }
        #endregion
    }
}
