using calnoTo.Interface;
using calnoTo.Utility;

namespace calnoTo.Class
{
    /// <summary>
    /// This is to store display attributes of static widget like its custom icon
    /// image, size etc
    /// It is derived from iDisplayable to maintain a consistent data format
    /// across all kinds of widgets
    /// </summary>
    public class DisplayStaticWidget : IDisplayableWidgetItem
    {
        /// <summary>
        /// Adds nothing to the base class; it exists so static widgets have their own type while
        /// sharing the common display fields.
        /// </summary>
        public DisplayStaticWidget()
        {
        }
    }
}
