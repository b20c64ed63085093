namespace dranoDex.Preferences.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using calnoTo.Class;
    using calnoTo.Interface;
    using calnoTo.Utility;

    #region Public Controls

    /// <summary>
    /// Interaction logic for UcGeneralPreferences.xaml: start at start-up, automatic update and its
    /// frequency, message notification, and one toggle per widget that sets its Enable.
    /// </summary>
    public partial class UcGeneralPreferences : UserControl, IGeneralPreference
    {
        #region Member Variables

        private bool isChanged;

        private IList<DisplayableWidgetItem> displayableWidgetItems;

        #endregion Member Variables

        #region Delegates

        /// <summary>
        /// Delegate  handler for Events.
        /// </summary>
        public delegate void ApplyHandler(object sender, RoutedEventArgs e);

        #endregion Delegates

        #region Event Handlers

        /// <summary>
        /// Event  handler for Event <see cref="ApplyHandler"/>
        /// </summary>
        public event ApplyHandler OnApply;

        #endregion Event Handlers

        #region Constructor

        /// <summary>
        /// Constructor for UcGeneralPreferences
        /// </summary>
        public UcGeneralPreferences()
        {
            InitializeComponent();
            txtHeaderTitle.Text = CultureResources.Resources.Preferences_General_HeaderTitle;
            txtContentTitle.Text = string.Format(CultureResources.Resources.Preferences_General_ContentTitle, GlobalVariables.MainObj.ProductName);
            chkStartAtStartup.Content = string.Format(CultureResources.Resources.Preferences_General_StartAtStartup, GlobalVariables.MainObj.ProductName);
            chkAutomaticUpdate.Content = CultureResources.Resources.Preferences_General_AutomaticUpdate;
            rbDaily.Content = CultureResources.Resources.Preferences_General_Daily;
            rbMonthly.Content = CultureResources.Resources.Preferences_General_Monthly;
            rbAtStartup.Content = CultureResources.Resources.Preferences_General_AtStartup;
            chkMessageNotification.Content = CultureResources.Resources.Preferences_General_MessageNotification;
            txtOtherSettings.Text = CultureResources.Resources.Preferences_General_OtherSettings;
        }

        #endregion Constructor

        #region IGeneralPreference Members

        /// <summary>
        /// Sets whether any change is made in the user control; the owner resets it.
        /// </summary>
        public bool IsChanged
        {
            get { return isChanged; }
            set { isChanged = value; }
        }

        public bool StartAtStartUp
        {
            get { return chkStartAtStartup.IsChecked == true; }
            set { chkStartAtStartup.IsChecked = value; }
        }

        public bool AutomaticUpdate
        {
            get { return chkAutomaticUpdate.IsChecked == true; }
            set { chkAutomaticUpdate.IsChecked = value; }
        }

        /// <summary>
        /// The checked frequency; at start-up when neither daily nor monthly is checked.
        /// </summary>
        public AutomaticUpdateCheck AutomaticUpdateCheck
        {
            get
            {
                if (rbDaily.IsChecked == true)
                {
                    return AutomaticUpdateCheck.daily;
                }
                if (rbMonthly.IsChecked == true)
                {
                    return AutomaticUpdateCheck.monthly;
                }
                return AutomaticUpdateCheck.atstartup;
            }
            set
            {
                rbDaily.IsChecked = value == AutomaticUpdateCheck.daily;
                rbMonthly.IsChecked = value == AutomaticUpdateCheck.monthly;
                rbAtStartup.IsChecked = value == AutomaticUpdateCheck.atstartup;
            }
        }

        public bool AutomaticMsgFlash
        {
            get { return chkMessageNotification.IsChecked == true; }
            set { chkMessageNotification.IsChecked = value; }
        }

        /// <summary>
        /// The widgets listed with a toggle each; a toggle writes its widget's Enable.
        /// </summary>
        public IList<DisplayableWidgetItem> DisplayableWidgetItems
        {
            get { return displayableWidgetItems; }
            set
            {
                displayableWidgetItems = value;
                lstBxWidgets.ItemsSource = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises the Apply event to under lying windows class
        /// </summary>
        /// <param name="sender">The sender button which has clicked</param>
        /// <param name="e">RoutedEvent Args</param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OnApply != null)
                {
                    OnApply(sender, e);
                }
            }
            catch (Exception ex)
            {
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "UcGeneralPreferences";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }
        }

        #endregion Methods
    }

    #endregion Public Controls
}
