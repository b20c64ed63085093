using calnoTo.Utility;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace dranoDex.Preferences.UserControls
{
    /// <summary>
    /// Interaction logic for UcTopHeaderPreferences.xaml
    /// </summary>
    public partial class UcTopHeaderPreferences : UserControl
    {
        public delegate void BackSupportDockHandler(object sender, MouseButtonEventArgs e);
        /// <summary>
        /// Raised on every left click of the header, before any counter handling.
        /// </summary>
        public event BackSupportDockHandler OnBackSupportDockClick;

        public UcTopHeaderPreferences()
        {
            InitializeComponent();

            // The localized caption is a format string whose first placeholder takes the product
            // name.
            tbTopHeader.Text = string.Format(CultureResources.Resources.Preferences_TopHeader_Back, GlobalVariables.MainObj.ProductName);
        }

        /// <summary>
        /// The host is notified before the counter is saved, so the return happens even if saving
        /// fails or throws.
        /// </summary>
        private void grdBackSupportDock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Trigger Event-Based Trigger Implementation
            if (OnBackSupportDockClick != null)
            {
                OnBackSupportDockClick(sender, e);
            }

            //Check if the Towering data count does not exhaust and Check
            //whether last time it is able to insert the data or not ,if not then again insert.
            try
            {
                // Validate The SD search counter value it should be greater tha 0 also check the Save flag post request property.
                if (calnoTo.Utility.GlobalConstants.TDCounter > 0 && calnoTo.Utility.GlobalConstants.TDCounterSave == 0)
                {
                    // Insert Towering Data into the DB.
                    this.InsertTowerDataCounter(calnoTo.Utility.GlobalConstants.accessCode, calnoTo.Utility.GlobalConstants.TDCounter);
                    // If The Insert went well then Reset the Towering Data Counter to 0 and make the Count Save flag to 1
                    calnoTo.Utility.GlobalConstants.TDCounter = 0;
                    // These two lines run whenever InsertTowerDataCounter returns, because it
                    // catches its own exceptions; a failed insert still clears the counter and
                    // sets the save flag to 1.
                    calnoTo.Utility.GlobalConstants.TDCounterSave = 1;
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs the log everything
                calnoTo.Utility.GlobalConstants.TDCounterSave = 0;
                // The counter is not reset on this path, so its value is kept in the log entry and
                // for a later click.
                calnoTo.Utility.LogManager.WriteToFile("error to save  Towering data counter value= " + calnoTo.Utility.GlobalConstants.TDCounter + "exception:" + ex.Message, calnoTo.Utility.LOG_TYPE.WARNING);
            }
        }
        /// <summary>
        /// Logs the outcome for the given access code and count; it never throws, since every
        /// exception is caught and logged here.
        /// </summary>
        private void InsertTowerDataCounter(string accessCode, int count)
        {
            try
            {
                // The activation reference is fetched lazily and kept in a static field for later
                // calls.
                if (calnoTo.Logic.SDActivation.SDActivate == null)
                {
                    calnoTo.Logic.SDActivation.SDActivate = calnoTo.Logic.SDActivation.GetSDActivationReference();
                }
                // If the reference still cannot be obtained, nothing is logged and the method
                // returns quietly.
                if (calnoTo.Logic.SDActivation.SDActivate != null)
                {
                    string status = string.Empty;
                    bool isInserted = false;
                    // isInserted is never set to true before this test, so only the else branch
                    // runs and the counter is not cleared here.
                    if (isInserted)
                    {
                        string stringMessage = "Successfully inserted Toder data count into DB with count= " + count + " ,for accessCode" + accessCode + " ,isSucceed" + isInserted;
                        LogManager.WriteToFile("Get email info from Towering data= " + stringMessage, LOG_TYPE.TRACE);
                        calnoTo.Utility.GlobalConstants.TDCounter = 0;
                    }
                    else
                    {
                        string stringMessage = "Error occured during inserted Toder data count into DB with count= " + count + " ,for accessCode" + accessCode + " ,isSucceed" + isInserted;
                        LogManager.WriteToFile("Get email info from Towering data= " + stringMessage, LOG_TYPE.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                string stringMessage = "Error occured during inserted Toder data count into DB with count= " + count + " ,for accessCode" + accessCode + " ,error" + ex.Message;
                LogManager.WriteToFile("Get email info from Towering data= " + stringMessage, LOG_TYPE.ERROR);
            }
        }

        private void btnBackSupportDoc_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void btnBackSupportDoc_MouseLeave(object sender, MouseEventArgs e)
        {

        }
    }
}
