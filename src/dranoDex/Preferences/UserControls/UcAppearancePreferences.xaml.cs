namespace dranoDex.Preferences.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using calnoTo.Utility;
    using calnoTo.Interface;
    using System.Reflection;

    #region Public Controls

    /// <summary>
    /// Interaction logic for UcAppearancePreferences.xaml
    /// </summary>
    public partial class UcAppearancePreferences : System.Windows.Controls.UserControl, IAppearancePreference
    {

        #region Member Variables

        /// <summary>
        /// Stored as given; this control never sets or clears it itself.
        /// </summary>
        private bool isChanged;

        private string activeTabletSkin;

        /// <summary>
        /// Supplied by the owner before BindSkins is called; a null list just leaves the combo box
        /// empty.
        /// </summary>
        private IList<string> activeTabletSkinList;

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
        /// Constructor for UcAppearancePreferences
        /// </summary>        
        public UcAppearancePreferences()
        {
            InitializeComponent();
            // The product name is taken from the global settings object, so that object must
            // already be loaded (its ini file is read in the App constructor) before this control
            // is built.
            txtContentTitle.Text = string.Format(dranoDex.CultureResources.Resources.Preferences_Appearance_ContentTitle, GlobalVariables.MainObj.ProductName);
        }

        #endregion Constructor

        /// <summary>
        /// Bind the skin list in combo box
        /// </summary>
        public void BindSkins()
        {
            // ItemsSource is set before SelectedValue so that the active skin can be matched
            // against items that already exist; if the name is missing from the list, nothing is
            // selected.
            cmbSkin.ItemsSource = ActiveTabletSkinList;
            cmbSkin.SelectedValue = ActiveTabletSkin;
        }

        #region IAppearancePreference Members

        /// <summary>
        /// Gets the IsChanged property from IAppearancePreference interface. 
        /// Sets whether the any change is made in user control.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return isChanged;
            }
            set
            {
                isChanged = value;
            }

        }

        /// <summary>
        /// Gets the ActiveTabletSkin property from IAppearancePreference interface. 
        /// Sets the name of active tablet skin.
        /// </summary>
        public string ActiveTabletSkin
        {
            get
            {
                return activeTabletSkin;
            }
            set
            {
                activeTabletSkin = value;
            }
        }

        /// <summary>
        /// Gets the ActiveTabletSkinList property from IAppearancePreference interface. 
        /// Sets the list of tablet skins.
        /// </summary>
        public IList<string> ActiveTabletSkinList
        {
            get
            {
                return activeTabletSkinList;
            }
            set
            {
                activeTabletSkinList = value;
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Called on click of drop down list arrow and list content changes.
        /// </summary>
        /// <param name="sender">Combo box</param>
        /// <param name="e">Selection Changed Event</param>
        private void cmbSkin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the list is cleared or replaced, and ActiveTabletSkin
            // keeps its previous name in that case.
            if (cmbSkin.SelectedItem != null)
            {
                ActiveTabletSkin = cmbSkin.SelectedItem.ToString();
            }
        }


        /// <summary>
        /// Raises the Apply event to under lying windows class
        /// </summary>
        /// <param name="sender">The sender button which has clicked</param>
        /// <param name="e">RoutedEvent Args</param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no subscriber the click does nothing. Any exception from a subscriber is
                // logged here and is not passed on to WPF.
                if (OnApply != null)
                {
                    OnApply(sender, e);
                }
            }
            catch (Exception ex)
            {
                // Frame 1 is the caller of this handler, so the logged line number points outside
                // this method; the method name comes from the current method.
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "UcAppearancePreferences";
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
