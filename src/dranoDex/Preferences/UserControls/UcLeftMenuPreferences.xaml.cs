/*
 * Hosts the left-hand menu of the preferences screen. It passes list selection changes on to
 * subscribers of OnPreferencesSelect, and through IsActivated it switches the activation label
 * text. Each selection change also checks shared counters in GlobalConstants. When TDCounter is 3
 * or 4 and TDCounterSave is still 0, it hands the access code and count to InsertTowerDataCounter,
 * then marks the save as done and resets the counter. Failures are written to the log file rather
 * than rethrown, so the menu keeps responding.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using calnoTo.Utility;
using System.Diagnostics;
using System.Reflection;
using calnoTo.Logic;

namespace dranoDex.Preferences.UserControls
{
    /// <summary>
    /// Interaction logic for UcLeftMenuPreferences.xaml
    /// </summary>
    public partial class UcLeftMenuPreferences : UserControl
    {
        /// <summary>
        /// Raised for every selection change in the preferences list, with the list's own sender
        /// and event arguments passed through unchanged.
        /// </summary>
        public delegate void PreferencesHandler(object sender, SelectionChangedEventArgs e);
        public event PreferencesHandler OnPreferencesSelect;

        public delegate void ApplyHandler(object sender, RoutedEventArgs e);
        public event ApplyHandler OnApply;

        private Boolean isActivated;

        /// <summary>
        /// Setting this also rewrites txtBlActivation, so it may only be set after
        /// InitializeComponent has created that element; the getter just returns the stored flag.
        /// </summary>
        public bool IsActivated
        {
            get { return isActivated; }
            set
            {
                isActivated = value;

                if (isActivated)
                {
                    txtBlActivation.Text = CultureResources.Resources.Preferences_LeftMenu_Activation;
                }
                else
                {
                    txtBlActivation.Text = CultureResources.Resources.Preferences_LeftMenu_Activate;
                }
            }
        }

        public UcLeftMenuPreferences()
        {
            InitializeComponent();
        }

        private void lstBxPreferences_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The null check avoids a NullReferenceException when no handler has been
                // attached.
                if (OnPreferencesSelect != null)
                {
                    this.OnPreferencesSelect(sender, e);
                }


                try
                {
                    // Only counts of exactly 3 or 4 trigger a save; a counter of 2 or 5, for
                    // example, is left untouched and nothing is inserted.
                    if (GlobalConstants.TDCounter == 3 || GlobalConstants.TDCounter == 4)
                    {
                        if (GlobalConstants.TDCounterSave == 0)
                        {                           
                            InsertTowerDataCounter(GlobalConstants.accessCode, GlobalConstants.TDCounter);
                            // TDCounterSave = 1 blocks further saves on later selection changes
                            // until something clears it again, and TDCounter restarts from 0.
                            GlobalConstants.TDCounterSave = 1;
                            GlobalConstants.TDCounter = 0;                            
                        }

                    }
                }
                catch(Exception etd)
                {
                    // Clearing the flag lets the next selection change attempt the save again.
                    GlobalConstants.TDCounterSave = 0;
                    LogManager.WriteToFile("error to save  Towering data counter value= " + GlobalConstants.TDCounter + "exception:" + etd.Message, LOG_TYPE.ERROR);
                }
            }
            catch(Exception ex)
            {
                // Builds a log entry from the exception message, a line number read from the frame
                // one level up the stack (the caller), this method's name, a fixed file name and
                // the exception source.
                StackFrame sf = new StackFrame(1, true);
                string logMessage;
                string filename = "UcLeftMenuPreferences";
                int lineNumber = sf.GetFileLineNumber();
                string methodName = MethodBase.GetCurrentMethod().Name;

                logMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNumber.ToString(), methodName, filename, ex.Source);
                LogManager.WriteToFile(logMessage, LOG_TYPE.ERROR);
            }
        }

        private void InsertTowerDataCounter(string accessCode,int count)
        {
            try
            {
                // Fetches the shared SDActivation reference on first use and keeps it in the
                // static field for later calls.
                if (SDActivation.SDActivate == null)
                {
                    SDActivation.SDActivate = calnoTo.Logic.SDActivation.GetSDActivationReference();
                }

                // If the reference is still null after the lookup, nothing is inserted or logged.
                if (SDActivation.SDActivate != null)
                {
                    Boolean isSucceedRet = false;

                    if (isSucceedRet == true)
                    {
                        string sucmsg = "Successfully inserted Toder data count into DB with count= " + count + " ,isSucceed" + isSucceedRet;
                        LogManager.WriteToFile("Get email info from Towering data= " + sucmsg, LOG_TYPE.INFO);
                        GlobalConstants.TDCounter = 0;
                    }
                    else
                    {
                        string errmsg = "Error occured during inserted Toder data count into DB with count= " + count + " ,isSucceed" + isSucceedRet;
                        LogManager.WriteToFile("Get email info from Towering data= " + errmsg, LOG_TYPE.EXCEPTION);
                    }
                }
            }
            catch (Exception ex)
            {
                
                // Exceptions are logged here and not rethrown, so the calling handler goes on to
                // set TDCounterSave and reset TDCounter.
                string errmsg = "Error occured during inserted Toder data count into DB with count= " + count + " ,error" +  ex.Message;
                LogManager.WriteToFile("Get email info from Towering data= " + errmsg, LOG_TYPE.EXCEPTION);
            }
        }

    }

}
