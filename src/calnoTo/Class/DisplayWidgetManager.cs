/*
 * Holds a lazily created list of display widget items. The list is made on the first add, and a
 * null list counts as empty for counting and removal. The list property is public and settable, so
 * callers may also read or replace it directly.
 */
using System.Collections.Generic;
using calnoTo.Interface;

namespace calnoTo.Class
{
    public class DisplayWidgetManager
    {
        public DisplayWidgetManager()
        {
        }

        /// <summary>
        /// After this runs, GetItemCount returns 0, RemoveItem does nothing and the next AddItem
        /// starts a new list.
        /// </summary>
        void CleanUp()
        {
            DisplayableWidgetItems = null;
        }

        public IList<IDisplayableWidgetItem> DisplayableWidgetItems { get; set; }

        public void AddItem(IDisplayableWidgetItem displayableWidgetItem)
        {
            if (DisplayableWidgetItems == null)
            {
                DisplayableWidgetItems = new List<IDisplayableWidgetItem>();

            }
            // Duplicates are kept, so adding the same item twice gives a count of 2.
            DisplayableWidgetItems.Add(displayableWidgetItem);
        }

        public int GetItemCount()
        {
            if (DisplayableWidgetItems != null)
            {
                return DisplayableWidgetItems.Count;
            }
            else
            {
                return 0;
            }
        }

        public void RemoveItem(IDisplayableWidgetItem displayableWidgetItem)
        {
            if (DisplayableWidgetItems != null)
            {
                DisplayableWidgetItems.Remove(displayableWidgetItem);
            }
        }
    }
}
