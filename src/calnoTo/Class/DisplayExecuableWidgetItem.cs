/*
 * Declares a widget item class that implements IDisplayableWidgetItem and has only an empty
 * parameterless constructor.
 */
using calnoTo.Utility;
using calnoTo.Interface;

namespace calnoTo.Class
{
    public class DisplayExecuableWidgetItem : calnoTo.Interface.IDisplayableWidgetItem
    {
        public DisplayExecuableWidgetItem()
        {
        }
    }
}
