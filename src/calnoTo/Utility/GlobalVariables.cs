/*
 * Holds one process-wide Main, built on the first read of MainObj while none is set. Setting null
 * makes the next read build a new one.
 */
namespace calnoTo.Utility
{
    public class GlobalVariables
    {
        private static calnoTo.Logic.Main mainObj = null;
        public static calnoTo.Logic.Main MainObj
        {
            get
            {
                if(mainObj == null)
                {
                    mainObj = new calnoTo.Logic.Main();
                }
                return GlobalVariables.mainObj;
            }
            set { GlobalVariables.mainObj = value; }
        }
    }
}
