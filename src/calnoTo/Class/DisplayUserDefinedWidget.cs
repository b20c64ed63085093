/*
 * Empty implementation of IDisplayableWidgetItem with a parameterless constructor.
 */
using calnoTo.Interface;

namespace calnoTo.Class
{
    public class DisplayUserDefinedWidget : IDisplayableWidgetItem
    {
         public DisplayUserDefinedWidget()
        {
        }
    }
}
