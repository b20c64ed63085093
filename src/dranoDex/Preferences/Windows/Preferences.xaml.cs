/*
 * Runs the preferences window. The constructor reloads the shared settings, builds the model and
 * creates the five pages. It copies the model's values into each page through that page's
 * interface and subscribes to each page's Apply. Then it selects the requested menu item, and the
 * menu's selection handler puts the matching page into the content area. Each Apply copies the
 * page's values back into the model, saves, and sends the page's name to the dock program. A
 * change of skin type instead saves and restarts the dock program through IPC.StartStopExe.
 */
namespace dranoDex.Preferences.Windows
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using calnoTo.Class;
    using calnoTo.Interface;
    using calnoTo.Logic;
    using calnoTo.Utility;
    using dranoDex.Preferences.UserControls;

    /// <summary>
    /// Interaction logic for Preferences.xaml: the preferences window, which loads the settings
    /// into the preferences model, fills each page from it and saves a page on its Apply.
    /// </summary>
    public partial class Preferences : Window
    {
        #region Member Variables

        /// <summary>
        /// Supplies every page's starting values in the constructor and receives the values on each
        /// Apply before it is saved.
        /// </summary>
        private PreferencesModel preferencesModel;

        /// <summary>
        /// The pages are created once and reused whenever the menu switches between them, so edits
        /// not yet applied stay on a page while another page is shown.
        /// </summary>
        private UcGeneralPreferences ucGeneralPreferences;

        private UcAppearancePreferences ucAppearancePreferences;

        private UcComponentsPreferences ucComponentsPreferences;

        private UcSkinChooserPreferences ucSkinChooserPreferences;

        private UcActivationPreferences ucActivationPreferences;

        #endregion Member Variables

        #region Constructor

        /// <summary>
        /// Loads the settings, fills every page and shows the named page (GENERAL, APPEARANCE,
        /// COMPONENTS, SKINCHOOSER, ACTIVATE or ACTIVATION).
        /// </summary>
        /// <param name="strPage">The upper-cased page name</param>
        public Preferences(string strPage)
        {
            // Called outside the try, so a failure to load the XAML is not caught here. The named
            // controls used below, such as ucLeftMenuPreferences, exist only after this call.
            InitializeComponent();
            try
            {
                this.Title = GlobalVariables.MainObj.ProductName;
                this.txtPleaseWait.Text = CultureResources.Resources.Preferences_PleaseWait;

                // Runs before the model is created, so the settings are freshly loaded by the time
                // OnInitialize runs. The returned bool is not checked.
                GlobalVariables.MainObj.Initialize();
                this.preferencesModel = new PreferencesModel();
                // Must run before any model property is read below.
                this.preferencesModel.OnInitialize();

                this.ucGeneralPreferences = new UcGeneralPreferences();
                IGeneralPreference generalPreference = this.ucGeneralPreferences;
                generalPreference.StartAtStartUp = this.preferencesModel.StartAtStartUp;
                generalPreference.AutomaticUpdate = this.preferencesModel.AutomaticUpdate;
                generalPreference.AutomaticUpdateCheck = this.preferencesModel.AutomaticUpdateCheck;
                generalPreference.AutomaticMsgFlash = this.preferencesModel.AutomaticMsgFlash;
                // The page uses this list as its ItemsSource, and the same list object comes back
                // from the page on Apply.
                generalPreference.DisplayableWidgetItems = this.preferencesModel.DisplayableWidgetItems;
                this.ucGeneralPreferences.OnApply += new UcGeneralPreferences.ApplyHandler(this.ucGeneralPreferences_OnApply);

                this.ucAppearancePreferences = new UcAppearancePreferences();
                IAppearancePreference appearancePreference = this.ucAppearancePreferences;
                appearancePreference.ActiveTabletSkinList = this.preferencesModel.ActiveTabletSkinList;
                // The skin list and the active skin are both set before BindSkins is called.
                appearancePreference.ActiveTabletSkin = this.preferencesModel.ActiveTabletSkin;
                this.ucAppearancePreferences.BindSkins();
                this.ucAppearancePreferences.OnApply += new UcAppearancePreferences.ApplyHandler(this.ucAppearancePreferences_OnApply);

                this.ucComponentsPreferences = new UcComponentsPreferences();
                IComponentsPreference componentsPreference = this.ucComponentsPreferences;
                componentsPreference.RunComponentsAtStartUp = this.preferencesModel.RunComponentsAtStartUp;
                componentsPreference.UnavailableComponents = this.preferencesModel.UnavailableComponents;
                // Both component values are assigned before the two Bind calls.
                this.ucComponentsPreferences.BindComponentsAtStartUp();
                this.ucComponentsPreferences.BindUnavailableComponents();
                this.ucComponentsPreferences.OnApply += new UcComponentsPreferences.ApplyHandler(this.ucComponentsPreferences_OnApply);

                this.ucSkinChooserPreferences = new UcSkinChooserPreferences();
                ISkinChooserPreferences skinChooserPreferences = this.ucSkinChooserPreferences;
                skinChooserPreferences.ActiveSkinType = this.preferencesModel.ActiveSkinType;
                this.ucSkinChooserPreferences.BindData();
                this.ucSkinChooserPreferences.OnApply += new UcSkinChooserPreferences.ApplyHandler(this.ucSkinChooserPreferences_OnApply);

                // The window itself is passed in along with the two menu controls; the window
                // exposes WaitingVisible, which shows the please-wait layer during activation.
                this.ucActivationPreferences = new UcActivationPreferences(this.ucLeftMenuPreferences, this.ucTopHeaderPreferences, this);
                IActivationPreference activationPreference = this.ucActivationPreferences;
                activationPreference.AccessCode = this.preferencesModel.AccessCode;
                activationPreference.Saluation = this.preferencesModel.Saluation;
                activationPreference.FirstName = this.preferencesModel.FirstName;
                activationPreference.LastName = this.preferencesModel.LastName;
                activationPreference.EmailAddress = this.preferencesModel.EmailAddress;
                activationPreference.PhoneNumber = this.preferencesModel.PhoneNumber;
                // Set through the class rather than through IActivationPreference.
                this.ucActivationPreferences.PreActAccessCode = this.preferencesModel.PreActAccessCode;
                // Set last: its setter lays the page out for the activated or the activate view.
                activationPreference.IsActivated = this.preferencesModel.IsActivated;
                this.ucActivationPreferences.OnActivate += new UcActivationPreferences.ActiavteHandler(this.ucActivationPreferences_OnActivate);

                // The menu starts with the model's activation state and is switched to true later
                // by ucActivationPreferences_OnActivate.
                this.ucLeftMenuPreferences.IsActivated = this.preferencesModel.IsActivated;
                // Subscribed before ShowPage, so the selection that ShowPage makes puts the page
                // into ccPreferencesPage.
                this.ucLeftMenuPreferences.OnPreferencesSelect += new UcLeftMenuPreferences.PreferencesHandler(this.ucLeftMenuPreferences_OnPreferencesSelect);
                this.ucTopHeaderPreferences.OnBackSupportDockClick += new UcTopHeaderPreferences.BackSupportDockHandler(this.ucTopHeaderPreferences_OnBackSupportDockClick);

                this.ShowPage(strPage);
            }
            catch (Exception ex)
            {
                // The window still opens after a failure here, with only the pages that were set
                // up before the exception.
                this.LogException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Shows or hides the please-wait layer while the activation runs.
        /// </summary>
        public Visibility WaitingVisible
        {
            get { return this.grdPleaseWait.Visibility; }
            set { this.grdPleaseWait.Visibility = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Selects the named page's menu item; the selection shows the page.
        /// </summary>
        private void ShowPage(string strPage)
        {
            // General is the fallback. The names are compared case-sensitively with upper-cased
            // constants, so "appearance" in lower case shows General. A null strPage throws, and
            // the constructor's catch handles it.
            ListBoxItem menuItem = this.ucLeftMenuPreferences.lbiGeneral;
            if (strPage.Equals(GlobalConstants.PREFERENCES_APPEARANCE.ToUpper()))
            {
                menuItem = this.ucLeftMenuPreferences.lbiAppearance;
            }
            else if (strPage.Equals(GlobalConstants.PREFERENCES_COMPONENTS.ToUpper()))
            {
                menuItem = this.ucLeftMenuPreferences.lbiComponents;
            }
            else if (strPage.Equals(GlobalConstants.PREFERENCES_SKINCHOOSER.ToUpper()))
            {
                menuItem = this.ucLeftMenuPreferences.lbiSkinChooser;
            }
            else if (strPage.Equals(GlobalConstants.PREFERENCES_ACTIVATE.ToUpper()) || strPage.Equals(GlobalConstants.PREFERENCES_ACTIVATION.ToUpper()))
            {
                menuItem = this.ucLeftMenuPreferences.lbiActivation;
            }
            // Setting SelectedItem raises the menu's selection event, which
            // ucLeftMenuPreferences_OnPreferencesSelect turns into the page shown.
            this.ucLeftMenuPreferences.lstBxPreferences.SelectedItem = menuItem;
        }

        /// <summary>
        /// Saves the model and tells the dock program which page changed.
        /// </summary>
        private void SaveAndNotify(string strPage)
        {
            // Saves before sending the message, so the dock program is told only after the new
            // data has been written.
            this.preferencesModel.SavePreferenceData();
            new IPC().SendMessageToExe(strPage);
        }

        private void LogException(Exception ex, string strMethodName)
        {
            // Frame 1 is the method that called LogException, so the logged line is that call
            // site.
            StackFrame stackFrame = new StackFrame(1, true);
            string strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, stackFrame.GetFileLineNumber(), strMethodName, "Preferences", ex.Source);
            LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Any item that is not one of the four named entries, null included, shows the General
        /// page.
        /// </summary>
        private void ucLeftMenuPreferences_OnPreferencesSelect(object sender, SelectionChangedEventArgs e)
        {
            object selectedItem = this.ucLeftMenuPreferences.lstBxPreferences.SelectedItem;
            if (selectedItem == this.ucLeftMenuPreferences.lbiAppearance)
            {
                this.ccPreferencesPage.Content = this.ucAppearancePreferences;
            }
            else if (selectedItem == this.ucLeftMenuPreferences.lbiComponents)
            {
                this.ccPreferencesPage.Content = this.ucComponentsPreferences;
            }
            else if (selectedItem == this.ucLeftMenuPreferences.lbiSkinChooser)
            {
                this.ccPreferencesPage.Content = this.ucSkinChooserPreferences;
            }
            else if (selectedItem == this.ucLeftMenuPreferences.lbiActivation)
            {
                this.ccPreferencesPage.Content = this.ucActivationPreferences;
            }
            else
            {
                this.ccPreferencesPage.Content = this.ucGeneralPreferences;
            }
        }

        /// <summary>
        /// Exceptions thrown here propagate into the page's btnApply_Click, whose catch logs them.
        /// </summary>
        private void ucGeneralPreferences_OnApply(object sender, RoutedEventArgs e)
        {
            IGeneralPreference generalPreference = this.ucGeneralPreferences;
            this.preferencesModel.StartAtStartUp = generalPreference.StartAtStartUp;
            this.preferencesModel.AutomaticUpdate = generalPreference.AutomaticUpdate;
            this.preferencesModel.AutomaticUpdateCheck = generalPreference.AutomaticUpdateCheck;
            this.preferencesModel.AutomaticMsgFlash = generalPreference.AutomaticMsgFlash;
            this.preferencesModel.DisplayableWidgetItems = generalPreference.DisplayableWidgetItems;
            this.SaveAndNotify(GlobalConstants.PREFERENCES_GENERAL);
        }

        private void ucAppearancePreferences_OnApply(object sender, RoutedEventArgs e)
        {
            this.preferencesModel.ActiveTabletSkin = this.ucAppearancePreferences.ActiveTabletSkin;
            this.SaveAndNotify(GlobalConstants.PREFERENCES_APPEARANCE);
        }

        private void ucComponentsPreferences_OnApply(object sender, RoutedEventArgs e)
        {
            this.preferencesModel.RunComponentsAtStartUp = this.ucComponentsPreferences.RunComponentsAtStartUp;
            this.preferencesModel.UnavailableComponents = this.ucComponentsPreferences.UnavailableComponents;
            this.SaveAndNotify(GlobalConstants.PREFERENCES_COMPONENTS);
        }

        /// <summary>
        /// A changed view restarts the dock program in it; otherwise the dock is told as usual.
        /// </summary>
        private void ucSkinChooserPreferences_OnApply(object sender, RoutedEventArgs e)
        {
            // Must be compared before the assignment on the next line; after it, the two values
            // would always be equal.
            bool isSkinTypeChanged = this.preferencesModel.ActiveSkinType != this.ucSkinChooserPreferences.ActiveSkinType;
            this.preferencesModel.ActiveSkinType = this.ucSkinChooserPreferences.ActiveSkinType;
            if (isSkinTypeChanged)
            {
                // In this branch the model is saved and the dock program is restarted, and no page
                // message is sent.
                this.preferencesModel.SavePreferenceData();
                IPC.StartStopExe();
            }
            else
            {
                this.SaveAndNotify(GlobalConstants.PREFERENCES_SKINCHOOSER);
            }
        }

        private void ucActivationPreferences_OnActivate(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Only the left menu is updated; the activation page handles its own view.
            this.ucLeftMenuPreferences.IsActivated = true;
        }

        private void ucTopHeaderPreferences_OnBackSupportDockClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Closes without saving, since only an Apply writes the model, so edits on pages that
            // were not applied are dropped.
            this.Close();
        }

        #endregion Events
    }
}
