/*
 * Declares a widget item class that implements IDisplayableWidgetItem with only an empty
 * constructor.
 */
using calnoTo.Utility;
using calnoTo.Interface;

namespace calnoTo.Class
{
    public class DisplayUrlWidgetItem : calnoTo.Interface.IDisplayableWidgetItem
    {
        public DisplayUrlWidgetItem()
        {
        }
    }
}
