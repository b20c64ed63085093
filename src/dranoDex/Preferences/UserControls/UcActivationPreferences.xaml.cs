/*
 * Runs the activation page of the preferences window. The user either types an access code or
 * signs in and picks one of their subscriptions. The code then fetches the customer details stored
 * for that code through SDActivation, optionally checks the email address with TowerDataService,
 * lets the user correct email and phone, and finally runs activation on a BackgroundWorker. Panels
 * are swapped by setting Visibility together with Height, MinHeight and MaxHeight. Handlers share
 * instance counters and GlobalConstants fields (TDCounter, TDCounterSave, oldEmailID, oldPhone,
 * accessCode), so FetchDetails must run before the save and activate handlers. On success the
 * worker switches to the activated view and raises OnActivate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using calnoTo.Utility;
using calnoTo.Class;
using System.ComponentModel;
using calnoTo.Logic;
using System.IO;
using System.Xml.Serialization;
using calnoTo.Interface;
using System.Text.RegularExpressions;
using System.Configuration;

namespace dranoDex.Preferences.UserControls
{
    public partial class UcActivationPreferences : UserControl, IActivationPreference
    {
        #region Delegate 
        /// <summary>
        /// Raised on the UI thread from inside m_oWorker_DoWork, and only after
        /// SDActivation.StartActivation reports success and IsActivated has been set to true.
        /// Subscribers receive the worker's own sender and DoWorkEventArgs, not a UI control.
        /// </summary>
        public event ActiavteHandler OnActivate;
        #endregion Delegate
        /// <summary>
        /// One request object is reused for every TowerDataService call. CheckValidEmail overwrites
        /// its address, validation mode, correction flag and timeout each time, so no value from an
        /// earlier check carries over.
        /// </summary>
        private TowerDataService.TowerRequest objServiceRequest = new TowerDataService.TowerRequest();
        /// <summary>
        /// CheckValidEmail sets 0 when the service accepts the address and 1 when it rejects it.
        /// The value starts at 2, and btnSkipActivate_Click puts it back to 2 when the user
        /// declines. Later code only tests for 0 and 1, so 2 takes neither branch. When the service
        /// gives no usable answer the value is left unchanged, which is why callers also test
        /// isTDNotResponse.
        /// </summary>
        private int isEmailValid = 2;
        public delegate void ActiavteHandler(object sender, DoWorkEventArgs e);
        /// <summary>
        /// Counts clicks of Save (in Save mode) and Activate Now. When it reaches 3, btnSave and
        /// btnActivateBack are disabled with a lockout message. FetchDetails (on the
        /// TowerDataService path) and btnActivateBack_Click reset it to 0, giving another three
        /// tries.
        /// </summary>
        private int countAttempt;
        /// <summary>
        /// Number of rejections from CheckValidEmail since the last FetchDetails.
        /// InValidEmailCtlVisibility shows the separate invalid-email line only when this is
        /// exactly 1. From the second rejection on, it uses the general message line instead.
        /// </summary>
        private int isInvalid;
        /// <summary>
        /// Incremented at the end of every btnSave_Click, in both modes. Once it is above 0 and
        /// flagTD is above 0, InValidEmailCtlVisibility shows the red invalid-email text in
        /// txtBlkCorrectInfo instead of the neutral prompt.
        /// </summary>
        private int flagCorrect;
        /// <summary>
        /// Set to 3 when the email must be checked again before activation: after Update is
        /// clicked, or when btnActivateNow_Click sees a changed address. It is set back to 0 once
        /// activation has been started. btnActivateNow_Click only calls CheckValidEmail when the
        /// value is exactly 3.
        /// </summary>
        private int flagRecheckEmail;
        /// <summary>
        /// Counts TowerDataService answers that carried an email part since the last FetchDetails.
        /// While it is 0 no verdict exists yet, and the message line is kept black rather than red.
        /// </summary>
        private int flagTD;
        /// <summary>
        /// Incremented in btnSave_Click when only the phone number changed, and reset when the
        /// email changed. At the third attempt, a value above 0 picks the phone-specific lockout
        /// text.
        /// </summary>
        private int flagPhone;
        /// <summary>
        /// ValidateControl sets flagResultEmail or flagResultPhone to 1 for a format failure. At
        /// most one of the two is set per call, because email is checked first and a failure
        /// returns at once. The finally block of btnSave_Click reapplies the matching red message
        /// so it is the last text shown.
        /// </summary>
        private int flagResultEmail;
        private int flagResultPhone;
        /// <summary>
        /// Set to 1 when the TowerDataService call threw, when the top-level status_code is not 10,
        /// or when the response has no email part. Callers treat it as "no verdict" and show the
        /// service-unavailable message instead of saving.
        /// </summary>
        private int isTDNotResponse;
        /// <summary>
        /// Runs only SDActivation.StartActivation, from m_oWorker_DoWork. RunWorkerAsync throws
        /// InvalidOperationException while a run is still in progress, and that exception ends up
        /// in the calling click handler's catch block.
        /// </summary>
        private BackgroundWorker m_oWorker;
        private string preActAccessCode;
        /// <summary>
        /// Set only by the three-argument constructor. LockControls dereferences preferences, so
        /// every path that shows or hides the waiting indicator needs an instance built with that
        /// constructor.
        /// </summary>
        private UcLeftMenuPreferences ucLeftMenuPreferences;
        private UcTopHeaderPreferences ucTopHeaderPreferences;
        private Windows.Preferences preferences;
        public string PreActAccessCode
        {
            get { return preActAccessCode; }
            set { preActAccessCode = value; }
        }
        /// <summary>
        /// Backing field of IsActivated. Writing this public field directly stores the flag without
        /// running the view switch in the property setter.
        /// </summary>
        public bool isActivated;
        /// <summary>
        /// Read once, when the type is first used, from the TowerDataLicenseKey app setting.
        /// ToString is called on the looked-up value, so the setting must exist before any instance
        /// is created. The key is passed with every Call_API request in CheckValidEmail.
        /// </summary>
        static string APIKey = ConfigurationManager.AppSettings["TowerDataLicenseKey"].ToString(); 

        private bool isActivateNow;
        /// <summary>
        /// Wires the same worker handlers as the three-argument constructor but leaves the menu,
        /// header and preferences references null. LockControls therefore cannot be used on an
        /// instance built this way.
        /// </summary>
        public UcActivationPreferences()
        {
            InitializeComponent();            
            m_oWorker = new BackgroundWorker();
            m_oWorker.DoWork += new DoWorkEventHandler(m_oWorker_DoWork);
            m_oWorker.ProgressChanged += new ProgressChangedEventHandler(m_oWorker_ProgressChanged);
            m_oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_oWorker_RunWorkerCompleted);
            // Progress reporting and cancellation are enabled, but the ProgressChanged handler is
            // empty and nothing in this class reports progress or cancels.
            m_oWorker.WorkerReportsProgress = true;
            m_oWorker.WorkerSupportsCancellation = true;
            // Both text blocks get the same congratulation text, formatted with the product name.
            // One is shown in the activated view and the other after a successful activation.
            txtBlkActivationInfo.Text = string.Format(CultureResources.Resources.Preferences_Activation_CongratesMsg, GlobalVariables.MainObj.ProductName);
            txtBlkActivateInfo.Text = string.Format(CultureResources.Resources.Preferences_Activation_CongratesMsg, GlobalVariables.MainObj.ProductName);
            // Seventeen characters is also the upper limit ValidatePhone allows once '-' and '/'
            // have been removed.
            txtPhone.MaxLength = 17;
        }

        /// <summary>
        /// constructor of activation user control
        /// </summary>
        public UcActivationPreferences(UcLeftMenuPreferences ucLeftMenuPreferences, UcTopHeaderPreferences ucTopHeaderPreferences, Windows.Preferences preferences)
        {
            // InitializeComponent must run first because every following line reaches into named
            // XAML elements.
            InitializeComponent();
            txtBlkActivationInfo.Text = string.Format(CultureResources.Resources.Preferences_Activation_CongratesMsg, GlobalVariables.MainObj.ProductName);
            txtBlkActivateInfo.Text = string.Format(CultureResources.Resources.Preferences_Activation_CongratesMsg, GlobalVariables.MainObj.ProductName);
            // The worker is created and wired before the constructor returns, so a click can start
            // activation as soon as the page is shown.
            m_oWorker = new BackgroundWorker();
            m_oWorker.DoWork += new DoWorkEventHandler(m_oWorker_DoWork);
            m_oWorker.ProgressChanged += new ProgressChangedEventHandler(m_oWorker_ProgressChanged);
            m_oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_oWorker_RunWorkerCompleted);
            m_oWorker.WorkerReportsProgress = true;
            m_oWorker.WorkerSupportsCancellation = true;
            this.ucLeftMenuPreferences = ucLeftMenuPreferences;
            this.ucTopHeaderPreferences = ucTopHeaderPreferences;
            this.preferences = preferences;
            txtPhone.MaxLength = 17;            
        }

        /// <summary>
        /// The setter rebuilds the page for the new state. True shows the read-only activated view
        /// with gray fields and hides the option, subscription, save, activate and back controls.
        /// False resets to the access-code entry panel with the access-code radio button checked
        /// and the placeholder text in the code box.
        /// </summary>
        public bool IsActivated
        {
            get { return isActivated; }
            set
            {
                isActivated = value;
                if (IsActivated)
                {

                    // Hidden alone still reserves layout space in WPF, so the height, minimum and
                    // maximum are also forced to 0 to collapse the panel. Every panel swap in this
                    // class uses the same pattern.
                    grdActAllSubscriptions.Visibility = Visibility.Hidden;
                    grdActAllSubscriptions.Height = 0;
                    grdActAllSubscriptions.MinHeight = 0;
                    grdActAllSubscriptions.MaxHeight = 0;

                    grdActivated.Visibility = Visibility.Visible;
                    grdActivateOptions.Visibility = Visibility.Hidden;
                    grdActivateOptions.Height = 0;
                    grdActivateOptions.MinHeight = 0;
                    grdActivateOptions.MaxHeight = 0;

                    grdActivateUser.Visibility = Visibility.Visible;
                    btnActivateBack.Visibility = Visibility.Hidden;
                    txtHeaderTitle.Text = CultureResources.Resources.Preferences_Activation_HeaderTitle;
                    txtContentTitle.Text = CultureResources.Resources.Preferences_Activation_ContentTitle;
                    txtAccessCodeEnter.Visibility = System.Windows.Visibility.Visible;
                    txtBlkActivationInfo.Visibility = System.Windows.Visibility.Visible;
                    txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;

                    btnActivateNow.Visibility = Visibility.Hidden;
                    txtBlkActivateInfo.Visibility = System.Windows.Visibility.Hidden;

                    btnSave.Visibility = System.Windows.Visibility.Hidden;
                    // The hidden Save button is still relabelled Update. btnSave_Click picks its
                    // mode from this content, so the next click after the button is shown again
                    // unlocks the fields instead of saving.
                    btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;

                    // The gray style is the read-only look. White is used wherever email and phone
                    // become editable again.
                    txtSaluation.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtFirstName.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtLastName.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtEmail.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtPhone.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtEntAccessCode.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtEnterAccessCode.SetResourceReference(StyleProperty, "TextActivateGray");
                }
                else
                {
                    grdActivated.Visibility = Visibility.Hidden;
                    grdActivateOptions.Height = 0;
                    grdActivateOptions.MinHeight = 0;
                    grdActivateOptions.MaxHeight = 0;
                    grdActivateOptions.Visibility = Visibility.Hidden;
                    txtContentActivate.Text = string.Format(CultureResources.Resources.Preferences_Activate_ActivateContent, GlobalVariables.MainObj.ProductName);
                    // Checking the access-code option makes btnNext_Click and
                    // btnActivateBack_Click take their access-code branches rather than the
                    // subscription branches.
                    rbActivateAccesscode.IsChecked = true;
                    txtHeaderTitle.Text = string.Format(CultureResources.Resources.Preferences_Activate_HeaderTitle, GlobalVariables.MainObj.ProductName);
                    txtBlkActivateInfo.Visibility = System.Windows.Visibility.Hidden;

                    grdActByAccessCode.Visibility = Visibility.Visible;
                    // Opens the access-code panel at 135 units. btnNext_Click uses the same height
                    // for the same panel.
                    grdActByAccessCode.Height = 135;
                    grdActByAccessCode.MinHeight = 135;
                    btnAcBack.Visibility = Visibility.Hidden;
                    // Placeholder text. The GotFocus and LostFocus handlers clear and restore it,
                    // and btnAcFetchDetails_Click refuses to fetch while it is still present.
                    txtEntAccessCode.Text = CultureResources.Resources.Preferences_Activate_AccessCode;
                    grdActivated.Visibility = Visibility.Hidden;
                }                
            }
        }

        /// <summary>
        /// Set to false at the start of each worker run and to true inside the UI callback when
        /// StartActivation succeeds. Callers can read it after OnActivate to tell a fresh
        /// activation apart.
        /// </summary>
        public bool IsActivateNow
        {
            get { return isActivateNow; }
            set { isActivateNow = value; }
        }

        private bool isSucceed;

        /// <summary>
        /// Holds the result of the latest SDActivation.StartActivation call. It is written on the
        /// worker thread and read in the Dispatcher callback that follows in the same run.
        /// </summary>
        public bool IsSucceed
        {
            get { return isSucceed; }
            set { isSucceed = value; }
        }

        /// <summary>
        /// Maps to txtEnterAccessCode, the box in the activated view, not to txtEntAccessCode where
        /// the user types. The worker copies the typed code into it on success.
        /// </summary>
        public string AccessCode
        {
            get { return txtEnterAccessCode.Text; }
            set { txtEnterAccessCode.Text = value; }
        }

        /// <summary>
        /// FetchDetails fills this and the next four properties from the fields returned by
        /// GetActivationInfo. Each property reads and writes its text box directly, with no
        /// validation.
        /// </summary>
        public string Saluation
        {
            get { return txtSaluation.Text; }
            set { txtSaluation.Text = value; }
        }

        public string FirstName
        {
            get { return txtFirstName.Text; }
            set { txtFirstName.Text = value; }
        }

        public string LastName
        {
            get { return txtLastName.Text; }
            set { txtLastName.Text = value; }
        }

        public string EmailAddress
        {
            get { return txtEmail.Text; }
            set { txtEmail.Text = value; }
        }

        public string PhoneNumber
        {
            get { return txtPhone.Text; }
            set { txtPhone.Text = value; }
        }

        #region Events

        /// <summary>
        /// Leaves the option page. When the access-code radio button is checked it opens the
        /// access-code panel at height 135 with its placeholder. Otherwise it opens the sign-in
        /// panel at height 325 with placeholder user name and password. IsChecked is a nullable
        /// bool, so an indeterminate state counts as not checked.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdActivateOptions.Visibility = Visibility.Hidden;
                grdActivateOptions.Height = 0;
                grdActivateOptions.MinHeight = 0;
                grdActivateOptions.MaxHeight = 0;
                if (rbActivateAccesscode.IsChecked.HasValue && rbActivateAccesscode.IsChecked.Value)
                {
                    grdActByAccessCode.Visibility = Visibility.Visible;
                    grdActByAccessCode.Height = 135;
                    grdActByAccessCode.MinHeight = 135;
                    txtEntAccessCode.Text = CultureResources.Resources.Preferences_Activate_AccessCode;
                }
                else
                {
                    grdActUcLogin.Visibility = Visibility.Visible;
                    grdActUcLogin.Height = 325;
                    grdActUcLogin.MinHeight = 325;
                    txtUCUsername.Text = CultureResources.Resources.Preferences_Activate_UC_Username;
                    // The placeholder is put into the PasswordBox as its actual password.
                    // btnLogin_Click and the focus handlers recognise an untouched field by
                    // comparing against this same resource string.
                    txtUCUserPass.Password = CultureResources.Resources.Preferences_Activate_UC_Password;
                } 
            }
            catch (Exception ex)
            {
                // Every catch block of this shape logs the exception message, the line number of
                // stack frame 1 (the caller of this handler, 0 when no symbol file is available),
                // the method name, a fixed file label and the exception source, then carries on
                // without telling the user.
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }            
        }

        /// <summary>
        /// Signs the user in and lists their subscriptions. It rejects untouched placeholder
        /// fields, hashes the password, and asks SDActivation for the subscriptions as XML. That
        /// XML is parsed into InputUserData entries and the first entry's StatusCode decides what
        /// happens. US001 and US002 show login and product errors. US003 fills cmbSubscriptions and
        /// opens the subscription panel. Anything else, or an empty list, shows the web-service
        /// error.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When both fields are untouched, the user-name message wins because the user name
                // is tested first.
                if (txtUCUsername.Text.Trim().Equals(CultureResources.Resources.Preferences_Activate_UC_Username) || txtUCUserPass.Password.Trim().Equals(CultureResources.Resources.Preferences_Activate_UC_Password))
                {                    
                    if (txtUCUsername.Text.Trim().Equals(CultureResources.Resources.Preferences_Activate_UC_Username))
                    {
                        MessageBox.Show(GetErrorMsg("Preferences_Activate_UC_Error_User", true));                        
                    }
                    else
                    {
                        MessageBox.Show(GetErrorMsg("Preferences_Activate_UC_Error_Password", true));
                    }
                }
                else
                {
                    // The SDActivation reference is obtained lazily and kept in a static field for
                    // later calls. If it is still null afterwards, the click does nothing and
                    // shows no message.
                    if (SDActivation.SDActivate == null)
                    {
                        SDActivation.SDActivate = SDActivation.GetSDActivationReference();
                    }

                    if (SDActivation.SDActivate != null)
                    {
                        string resultXML = string.Empty;
                        string errorMessage = string.Empty;
                        string hashpassword = txtUCUserPass.Password.Trim();
                        // Only the result of EncryptionUtil.EncryptMD5, applied to the trimmed
                        // password with a fixed second argument, is sent to
                        // FetchUserSubscriptionsDetails.
                        hashpassword = EncryptionUtil.EncryptMD5(hashpassword, "PASS_PHRASE_PLACEHOLDER");
                        bool isSucceed = SDActivation.FetchUserSubscriptionsDetails(SDActivation.SDActivate, txtUCUsername.Text.Trim(), hashpassword, ref resultXML, ref errorMessage);
                        
                        if (isSucceed)
                        {
                            List<InputUserData> listInputUserData = calnoTo.Utility.Utility.GetUserSubscriptions(resultXML);
                            if (listInputUserData != null && listInputUserData.Count >= 1)
                            {
                                // Only the first entry's StatusCode is inspected, and Contains
                                // means a code embedded in a longer status string still matches.
                                if (listInputUserData[0].StatusCode.Contains("US001"))
                                {
                                    MessageBox.Show(GetErrorMsg("Preferences_Activate_UC_LoginError", true));
                                }
                                else if (listInputUserData[0].StatusCode.Contains("US002"))
                                {
                                    MessageBox.Show(GetErrorMsg("Preferences_Activate_UC_ProductError", true));
                                }
                                else if (listInputUserData[0].StatusCode.Contains("US003"))
                                {
                                    cmbSubscriptions.IsReadOnly = false;
                                    cmbSubscriptions.IsEnabled = true;
                                    // Old items are cleared so that signing in again does not
                                    // append a second copy of the subscription list.
                                    cmbSubscriptions.Items.Clear();
                                    ComboBoxItem cmbItem = null;

                                    // With a single subscription the combo box shows it
                                    // preselected and is locked. With several, the first is
                                    // preselected and the user may pick another.
                                    if (listInputUserData.Count == 1)
                                    {
                                        txtAllAccessCredMsg.Text = string.Format(CultureResources.Resources.Preferences_Activate_UC_OneAccess, GlobalVariables.MainObj.ProductName);
                                        cmbItem = new ComboBoxItem();
                                        cmbItem.Content = listInputUserData[0].ProductName;
                                        // Item names are "CB_" plus a running index from 1 plus
                                        // the access code. For example, index 1 and code 123456
                                        // give CB_1123456. btnAcContinue_Click recovers the code
                                        // with Substring(4), which relies on the prefix being four
                                        // characters, that is, an index from 1 to 9.
                                        cmbItem.Name = "CB_1" + listInputUserData[0].AccessCode;
                                        cmbSubscriptions.Items.Add(cmbItem);
                                        cmbSubscriptions.SelectedIndex = 0;
                                        cmbSubscriptions.IsReadOnly = true;
                                        cmbSubscriptions.IsEnabled = false;
                                    }
                                    else
                                    {
                                        txtAllAccessCredMsg.Text = CultureResources.Resources.Preferences_Activate_UC_AllAccess;
                                        int i = 1;
                                        foreach (InputUserData item in listInputUserData)
                                        {
                                            cmbItem = new ComboBoxItem();
                                            cmbItem.Content = item.ProductName;
                                            cmbItem.Name = "CB_" + i.ToString() + item.AccessCode;
                                            cmbSubscriptions.Items.Add(cmbItem);
                                            i++;
                                        }
                                        cmbSubscriptions.SelectedIndex = 0;
                                    }
                                    // The sign-in panel is collapsed, and the subscription panel
                                    // opens at 185 with its back button. The access-code summary
                                    // inside that panel stays hidden until FetchDetails succeeds.
                                    grdActUcLogin.Visibility = Visibility.Hidden;
                                    grdActUcLogin.Height = 0;
                                    grdActUcLogin.MinHeight = 0;
                                    grdActUcLogin.MaxHeight = 0;

                                    btnAllAcBack.Visibility = Visibility.Visible;
                                    grdAccessCodeSubs.Visibility = Visibility.Hidden;
                                    grdActAllSubscriptions.Visibility = Visibility.Visible;
                                    grdActAllSubscriptions.Height = 185;
                                    grdActAllSubscriptions.MinHeight = 185;
                                }
                                else
                                {
                                    MessageBox.Show(GetErrorMsg("IDS_ERR_WEB_SERVICE", true));
                                }
                            }
                            else {
                                MessageBox.Show(GetErrorMsg("IDS_ERR_WEB_SERVICE", true));
                            }
                        }
                        else
                        {
                            // The service error code has NUL characters removed and is looked up
                            // in GetErrorMsg. Unknown codes fall back to the generic fetch-failure
                            // text because isFetchDetails is true.
                            string msg = GetErrorMsg(errorMessage.Replace("\0", ""), true);
                            MessageBox.Show(msg);
                            
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);

                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                string msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
                // Unlike the other handlers, this one also shows the full log text to the user in
                // a message box.
                MessageBox.Show("btnLogin_Click catch : " + msg);
            }
        }

        /// <summary>
        /// Returns from the sign-in panel to the option page, collapsing the former and reopening
        /// the latter at height 200.
        /// </summary>
        private void btnActUserBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdActUcLogin.Visibility = Visibility.Hidden;
                grdActUcLogin.Height = 0;
                grdActUcLogin.MinHeight = 0;
                grdActUcLogin.MaxHeight = 0;
                grdActivateOptions.Visibility = Visibility.Visible;
                grdActivateOptions.Height = 200;
                grdActivateOptions.MinHeight = 200;
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Returns from the access-code panel to the option page at height 200. IsActivated(false)
        /// hides this button, so the path is only reachable when the panel was opened through
        /// btnNext_Click.
        /// </summary>
        private void btnAcBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdActByAccessCode.Visibility = Visibility.Hidden;
                grdActByAccessCode.Height = 0;
                grdActByAccessCode.MinHeight = 0;
                grdActByAccessCode.MaxHeight = 0;
                grdActivateOptions.Visibility = Visibility.Visible;
                grdActivateOptions.Height = 200;
                grdActivateOptions.MinHeight = 200;
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Continues with the chosen subscription. It takes the access code from the selected
        /// item's name and calls FetchDetails with isActByAC set to false, so the details appear
        /// inside the subscription panel. An empty combo box does nothing and shows no message.
        /// </summary>
        private void btnAcContinue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbSubscriptions.Items != null && cmbSubscriptions.Items.Count >= 1)
                {
                    if (cmbSubscriptions.SelectedIndex != -1)
                    {
                        ComboBoxItem cmbItem = (ComboBoxItem)cmbSubscriptions.SelectedItem;
                        // A name of five characters or fewer cannot hold the four-character prefix
                        // plus at least one code character, so such items are ignored without a
                        // message.
                        if (cmbItem != null && !string.IsNullOrEmpty(cmbItem.Name) && cmbItem.Name.Length > 5)
                        {
                            // The code is written to txtUserAccessCode first. FetchDetails later
                            // copies it into txtEntAccessCode, which is the box the save, counter
                            // and activation calls read.
                            txtUserAccessCode.Text = cmbItem.Name.Substring(4);
                            FetchDetails(txtUserAccessCode.Text, false);
                        }
                    }
                    else
                    {
                        MessageBox.Show(CultureResources.Resources.Preferences_Activate_UC_Select);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Leaves the subscription panel for the option page. The signed-in list stays in the combo
        /// box until the next successful sign-in clears it.
        /// </summary>
        private void btnAllAcBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdActAllSubscriptions.Visibility = Visibility.Hidden;
                grdActAllSubscriptions.Height = 0;
                grdActAllSubscriptions.MinHeight = 0;
                grdActAllSubscriptions.MaxHeight = 0;

                grdActivateOptions.Visibility = Visibility.Visible;
                grdActivateOptions.Height = 200;
                grdActivateOptions.MinHeight = 200;
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        private void cmbSubscriptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Leaves the customer-details step so a different code or subscription can be fetched. It
        /// unlocks the code box and re-enables the fetch button. It sets countAttempt to 0, locks
        /// the detail fields, and restores either the access-code or the subscription layout.
        /// Finally it records the TowerDataService counter when it has reached 3 or 4 and nothing
        /// has been recorded yet.
        /// </summary>
        private void btnActivateBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtEntAccessCode.IsReadOnly = false;
                txtEntAccessCode.SetResourceReference(StyleProperty, "TextActivateWhite");
                // Resetting countAttempt gives the next fetched code a fresh allowance of three
                // save or activate attempts.
                countAttempt = 0;
                btnAcFetchDetails.IsEnabled = true;
                btnActivateNow.Visibility = Visibility.Visible;
                btnActivateBack.Visibility = Visibility.Visible;
                txtSaluation.IsReadOnly = true;
                txtFirstName.IsReadOnly = true;
                txtLastName.IsReadOnly = true;
                txtPhone.IsReadOnly = true;
                txtEmail.IsReadOnly = true;
                txtBlkInvalidEmail.Visibility = Visibility.Hidden;
                grdActivateUser.Visibility = Visibility.Hidden;
                if (rbActivateAccesscode.IsChecked.HasValue && rbActivateAccesscode.IsChecked.Value)
                {
                    txtAccessACMsg.Visibility = Visibility.Visible;
                    // The box ends up holding the placeholder, so btnAcFetchDetails_Click refuses
                    // to fetch until a new code is typed.
                    txtEntAccessCode.Text = "";
                    txtEntAccessCode.Text = CultureResources.Resources.Preferences_Activate_AccessCode;
                }
                else
                {
                    grdAccessCodeSubs.Visibility = Visibility.Hidden;
                    btnAllAcBack.Visibility = Visibility.Visible;
                    grdDropSubs.Visibility = Visibility.Visible;
                    // The subscription panel is sized 180 for the drop-down view. FetchDetails
                    // shrinks it to 155 when it shows the summary instead.
                    grdActAllSubscriptions.Height = 180;
                    grdActAllSubscriptions.MinHeight = 180;
                }
                // TDCounter is recorded against the code stored by FetchDetails.
                // InsertTowerDataCounter logs its own failures and returns normally, so
                // TDCounterSave becomes 1 even when the service reported an error. From then on
                // FetchDetails skips the TowerDataService check for as long as GlobalConstants
                // keeps that value.
                if (GlobalConstants.TDCounter == 3 || GlobalConstants.TDCounter == 4)
                {
                    if (GlobalConstants.TDCounterSave == 0)
                    {
                        try
                        {
                            InsertTowerDataCounter(GlobalConstants.accessCode, GlobalConstants.TDCounter);
                            GlobalConstants.TDCounterSave = 1;
                            GlobalConstants.TDCounter = 0;

                        }
                        catch (Exception ex)
                        {
                            GlobalConstants.TDCounterSave = 0;
                            LogManager.WriteToFile("error to save  Towering data counter value= " + GlobalConstants.TDCounter + "exception:" + ex.Message, LOG_TYPE.ERROR);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }
        /// <summary>
        /// Placeholder handling: the user-name box is cleared on focus only while it still shows
        /// the placeholder, so text the user has typed is kept.
        /// </summary>
        private void txtUCUsername_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtUCUsername.Text.Trim().Equals(CultureResources.Resources.Preferences_Activate_UC_Username))
                {
                    txtUCUsername.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }

        }

        /// <summary>
        /// Restores the placeholder when the box is left empty or holding only spaces, because Trim
        /// turns whitespace into an empty string.
        /// </summary>
        private void txtUCUsername_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtUCUsername.Text.Trim()))
                {
                    txtUCUsername.Text = CultureResources.Resources.Preferences_Activate_UC_Username;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }

        }

        /// <summary>
        /// Clears the password box on focus only while it still holds the placeholder, which the
        /// box displays masked like a real password.
        /// </summary>
        private void txtUCUserPass_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtUCUserPass.Password.Trim().Equals(CultureResources.Resources.Preferences_Activate_UC_Password))
                {
                    txtUCUserPass.Password = string.Empty;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Puts the placeholder back when the password box is left blank, so btnLogin_Click can
        /// tell the field was not filled in.
        /// </summary>
        private void txtUCUserPass_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtUCUserPass.Password.Trim()))
                {
                    txtUCUserPass.Password = CultureResources.Resources.Preferences_Activate_UC_Password;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }
        /// <summary>
        /// Clears the access-code placeholder on focus. A typed code stays untouched.
        /// </summary>
        private void txtEntAccessCode_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtEntAccessCode.Text.Trim().Equals(CultureResources.Resources.Preferences_Activate_AccessCode))
                {
                    txtEntAccessCode.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Restores the access-code placeholder when the box is left empty or blank.
        /// </summary>
        private void txtEntAccessCode_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtEntAccessCode.Text.Trim()))
                {
                    txtEntAccessCode.Text = CultureResources.Resources.Preferences_Activate_AccessCode;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// IsTextNumeric returns true when the typed text contains any character other than 0 to 9,
        /// and setting Handled drops that input. Only digits can therefore be typed into the code
        /// box.
        /// </summary>
        private void txtEntAccessCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = IsTextNumeric(e.Text);
        }

        /// <summary>
        /// The same digit-only rule applies to the phone box, so '-' and '/' cannot be typed.
        /// ValidatePhone and UpdateUserInfoinIMantraDB strip those characters from values that
        /// FetchDetails loaded.
        /// </summary>
        private void txtPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = IsTextNumeric(e.Text);
        }

        /// <summary>
        /// Fetches details for the typed access code. Any text that contains the placeholder string
        /// is refused with the EMPTY_ACCESS_CODE message. The inner catch swallows errors from that
        /// check only. An empty box that still has focus passes the check, and FetchDetails is then
        /// called with an empty code.
        /// </summary>
        private void btnAcFetchDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    if (txtEntAccessCode.Text.Trim().Contains(CultureResources.Resources.Preferences_Activate_AccessCode))
                    {
                        string msg = GetErrorMsg("EMPTY_ACCESS_CODE", true);
                        MessageBox.Show(msg);
                        return;
                    }
                }
                catch (Exception ex)
                {
                }
                FetchDetails(txtEntAccessCode.Text,true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);

                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Loads the customer stored for an access code. It locks the code box, calls
        /// GetActivationInfo, and splits the result on '#' into salutation, first name, last name,
        /// email and phone, then a verification flag used only when VerifyWithTD is "true".
        /// isActByAC selects the access-code layout or the subscription layout. On the
        /// TowerDataService path it resets the per-code counters, records baselines and may check
        /// and save the email at once. On failure it unlocks the code box and shows the mapped
        /// error.
        /// </summary>
        private void FetchDetails(string accessCode, bool isActByAC)
        {
            if (SDActivation.SDActivate == null)
            {
                SDActivation.SDActivate = SDActivation.GetSDActivationReference();
            }

            if (SDActivation.SDActivate != null)
            {
                string resultXML = string.Empty;
                string errorMessage = string.Empty;

                // The code box is locked before the service call and is unlocked again only in the
                // failure branch below, so a fetched code cannot be edited until
                // btnActivateBack_Click.
                txtEntAccessCode.IsReadOnly = true;
                txtEntAccessCode.SetResourceReference(StyleProperty, "TextActivateGray");
                bool isSucceed = SDActivation.GetActivationInfo(SDActivation.SDActivate, accessCode.Trim(), ref resultXML, ref errorMessage);

                if (isSucceed)
                {
                    btnAcFetchDetails.IsEnabled = false;
                    string[] temp = resultXML.Split(new string[] { "#" }, StringSplitOptions.None);

                    if (temp.Length > 0)
                    {
                        if (isActByAC)
                        {
                            txtAccessACMsg.Visibility = Visibility.Hidden;
                            grdActivateUser.Visibility = Visibility.Visible;
                            btnAcBack.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // Subscription path: shows the product name and copies the selected
                            // code into txtEntAccessCode. The counter, save and activation calls
                            // all read txtEntAccessCode, so this makes them use the chosen
                            // subscription.
                            txtSelectedProduct.Text = cmbSubscriptions.Text;
                            txtEntAccessCode.Text = txtUserAccessCode.Text;
                            btnAllAcBack.Visibility = Visibility.Hidden;
                            grdDropSubs.Visibility = Visibility.Hidden;
                            grdAccessCodeSubs.Visibility = Visibility.Visible;
                            grdActivateUser.Visibility = Visibility.Visible;
                            grdActAllSubscriptions.Height = 155;
                            grdActAllSubscriptions.MinHeight = 155;
                        }

                        txtSaluation.Text = calnoTo.Utility.Utility.DecodeFromUTF8(temp[0]);
                        txtFirstName.Text = calnoTo.Utility.Utility.DecodeFromUTF8(temp[1]);
                        txtLastName.Text = calnoTo.Utility.Utility.DecodeFromUTF8(temp[2]);
                        txtEmail.Text = calnoTo.Utility.Utility.DecodeFromUTF8(temp[3]);
                        // The phone field, like the flag field, has NUL characters removed before
                        // decoding.
                        txtPhone.Text = calnoTo.Utility.Utility.DecodeFromUTF8(temp[4].Replace("\0", ""));
                        txtBlkActivateInfo.Visibility = System.Windows.Visibility.Hidden;
                        try
                        {
                            LogManager.WriteToFile("Flag value VerifyWithTD from Towering data flag value from db= " + GlobalConstants.VerifyWithTD, LOG_TYPE.DEBUG);
                        }
                        catch (Exception ex) { }
                        // A case-sensitive comparison with the string "true". Any other value,
                        // including "True", takes the branch without TowerDataService.
                        if (GlobalConstants.VerifyWithTD == "true")
                        {
                            LogManager.WriteToFile("Check TD count to save into db for Towering data= " + GlobalConstants.TDCounter, LOG_TYPE.DEBUG);
                            // Per-code state is reset so that counts and verdicts from an earlier
                            // code do not affect this one. flagRecheckEmail and flagResultEmail
                            // are not reset here.
                            countAttempt = 0;
                            isInvalid = 0;
                            isEmailValid = 0;
                            flagCorrect = 0;
                            flagTD = 0;
                            flagPhone = 0;
                            isTDNotResponse = 0;
                            string tdFlagValue = "";
                            // Index 5 is read only on this path, so a five-field response works
                            // without TowerDataService but throws here.
                            tdFlagValue = calnoTo.Utility.Utility.DecodeFromUTF8(temp[5].Replace("\0", ""));
                            // These baselines are what btnSave_Click and btnActivateNow_Click
                            // compare against to tell whether the user changed the email or the
                            // phone.
                            GlobalConstants.oldEmailID = txtEmail.Text;
                            GlobalConstants.oldPhone = txtPhone.Text;
                            // Kept so btnActivateBack_Click can record the counter against this
                            // code after the fields have been reset.
                            GlobalConstants.accessCode = txtEntAccessCode.Text;
                            LogManager.WriteToFile("Check  Towering data flag count from iMantra= " + tdFlagValue, LOG_TYPE.DEBUG);
                            // Once a counter has been recorded, email and phone stay locked and
                            // gray, and Save and Back are disabled. Only activation remains.
                            if (GlobalConstants.TDCounterSave == 1)
                            {
                                btnSave.IsEnabled = false;
                                btnActivateBack.IsEnabled = false;
                                txtEmail.SetResourceReference(StyleProperty, "TextActivateGray");
                                txtPhone.SetResourceReference(StyleProperty, "TextActivateGray");
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                                txtBlkInvalidEmail.Text = "";
                                txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_Activate_CorrectInfo;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
                                txtPhone.IsReadOnly = true;
                                txtEmail.IsReadOnly = true;
                                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                btnSave.IsEnabled = true;
                                btnAcBack.IsEnabled = true;
                                btnActivateBack.IsEnabled = true;
                            }
                            // A server-side "Verified" flag skips TowerDataService entirely and
                            // shows the read-only confirmation layout.
                            if (tdFlagValue.Equals("Verified"))
                            {
                                isEmailValid = 0;
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                ValidEmailCtlVisibility();
                                txtEmail.SetResourceReference(StyleProperty, "TextActivateGray");
                                txtPhone.SetResourceReference(StyleProperty, "TextActivateGray");

                            }
                            else
                            {
                                try
                                {
                                    LogManager.WriteToFile("Towering data not verified in  iMantra now call TD url flag= " + tdFlagValue, LOG_TYPE.DEBUG);
                                    // The paid check runs only while no counter has been recorded.
                                    // When the service accepts the address and answers, the shown
                                    // email and phone are sent to the server at once.
                                    if (GlobalConstants.TDCounterSave == 0)
                                    {
                                        CheckValidEmail(txtEmail.Text);
                                        if (isEmailValid == 0 && isTDNotResponse == 0)
                                        {
                                            try
                                            {
                                                string msgStatus = UpdateUserInfoinIMantraDB();
                                                LogManager.WriteToFile(" Email is verified  in TD and save in with iMantra  msgStatus= " + msgStatus, LOG_TYPE.DEBUG);
                                            }
                                            catch (Exception ex)
                                            {
                                                LogManager.WriteToFile("error in  Email is verified  in TD and save in with iMantra TDCounter= " + GlobalConstants.TDCounter + "exception:" + ex.Message, LOG_TYPE.ERROR);
                                            }
                                        }
                                        else
                                        {
                                            // A rejected address or a missing answer turns both
                                            // fields white to signal that they are editable.
                                            // InValidEmailCtlVisibility, called from
                                            // CheckValidEmail, has already unlocked them.
                                            txtEmail.SetResourceReference(StyleProperty, "TextActivateWhite");
                                            txtPhone.SetResourceReference(StyleProperty, "TextActivateWhite");
                                        }
                                    }
                                    else
                                    {
                                        LogManager.WriteToFile(" Total Towering count>3 so no email verification with Tower data coubt= " + GlobalConstants.TDCounter, LOG_TYPE.DEBUG);
                                    }
                                    // Each answered check adds 1 to TDCounter. For example, three
                                    // fetches that each get an answer take it to 1, 2 and then 3,
                                    // and on the third the counter is recorded and TDCounterSave
                                    // becomes 1.
                                    if (GlobalConstants.TDCounter == 3 && GlobalConstants.TDCounterSave == 0)
                                    {
                                        try
                                        {
                                            InsertTowerDataCounter(GlobalConstants.accessCode, GlobalConstants.TDCounter);
                                            GlobalConstants.TDCounter = 0;
                                            GlobalConstants.TDCounterSave = 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            GlobalConstants.TDCounterSave = 0;
                                            LogManager.WriteToFile("error to save  Towering data counter value= " + GlobalConstants.TDCounter + "exception:" + ex.Message, LOG_TYPE.ERROR);

                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteToFile(" exception in Towering data not verified in  iMantra now call TD url error= " + ex.Message, LOG_TYPE.ERROR);
                                }
                            }


                            // The button reads Save after a rejection, so the next click validates
                            // and submits the edits. Otherwise it reads Update, so the next click
                            // first unlocks the fields.
                            if (isEmailValid == 1)
                            {
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Save;
                            }
                            else
                            {
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                            }

                        }
                        else
                        {
                            // Without TowerDataService the details are confirm-only: Save is
                            // hidden, and Activate Now and Back move to grid columns 0 and 1.
                            txtPhone.IsReadOnly = true;
                            txtEmail.IsReadOnly = true;
                            btnSave.Visibility = Visibility.Hidden;
                            btnActivateNow.SetValue(Grid.ColumnProperty, 0);
                            btnActivateBack.SetValue(Grid.ColumnProperty, 1);
                            txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_Activate_CorrectInfo;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;

                        }
                    }
                }
                else
                {
                    // On failure the code box is unlocked and the fetch button re-enabled so the
                    // user can correct the code and try again.
                    txtEntAccessCode.IsReadOnly = false;
                    btnAcFetchDetails.IsEnabled = true;

                    string msg = GetErrorMsg(errorMessage.Replace("\0", ""), true);
                    MessageBox.Show(msg);
                }
            }
        }

        /// <summary>
        /// Asks TowerDataService to validate an address and turns the answer into isEmailValid,
        /// isTDNotResponse, the counters and the message texts. An exception, a top-level status
        /// other than 10, or a missing email part counts as no response and leaves isEmailValid
        /// unchanged. Otherwise email.status_code 10, 20, 30, 40, 45, 50 or 410 means accepted, and
        /// any other code means rejected. Every answered check adds 1 to TDCounter and flagTD. The
        /// method ends by applying InValidEmailCtlVisibility or ValidEmailCtlVisibility based on
        /// isEmailValid.
        /// </summary>
        private void CheckValidEmail(string emailID)
        {
            try
            {
                txtBlkInvalidEmail.Text = "";
                objServiceRequest.EmailAddress = emailID.ToString().Trim();
                objServiceRequest.Validate_Email = TowerDataService.ValidateEmail.Email;
                objServiceRequest.CorrectEmail = true;
                objServiceRequest.TimeOut = 10;
                TowerDataService.TowerResponse wsResponse = null;
                isTDNotResponse = 0;
                // OK defaults to true and is only written to the debug log. It never affects the
                // verdict.
                bool OK = true;
                try
                {
                    wsResponse = TowerDataService.TowerService.Call_API(APIKey, objServiceRequest);
                }
                catch (Exception ex)
                {
                    isTDNotResponse = 1;
                    // An exception is replaced by an empty response with status 0. The check below
                    // then takes the no-response branch, and the log line can still read its
                    // fields.
                    wsResponse = new TowerDataService.TowerResponse { status_code = 0 };
                    LogManager.WriteToFile(" exception in call td api error= " + ex.Message, LOG_TYPE.ERROR);
                }
                if (wsResponse.status_code == 10)
                {


                    if (wsResponse.email != null)
                    {
                        try
                        {
                            OK = wsResponse.email.ok;
                        }
                        catch (Exception ex)
                        {
                            LogManager.WriteToFile(" exception in set response call td api error= " + ex.Message, LOG_TYPE.ERROR);
                            // This 0 is overwritten by the switch below whenever it runs, so the
                            // ok flag never decides the verdict.
                            isEmailValid = 0;
                        }
                        // The codes listed here are accepted: isEmailValid becomes 0, the fields
                        // go gray and the message is reset to the black confirmation prompt.
                        switch (wsResponse.email.status_code)
                        {
                            case 10:
                            case 20:
                            case 30:
                            case 40:
                            case 45:
                            case 50:
                            case 410:
                                isEmailValid = 0;
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_Activate_CorrectInfo;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
                                GlobalConstants.TDCounter += 1;
                                flagTD += 1;

                                txtEmail.SetResourceReference(StyleProperty, "TextActivateGray");
                                txtPhone.SetResourceReference(StyleProperty, "TextActivateGray");
                                break;


                            // Status 310, status 400 and any code not listed above all give the
                            // same result. isEmailValid becomes 1, isInvalid rises, and both
                            // message lines get the red invalid-email text.
                            case 310:
                                txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                                isEmailValid = 1;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_InvalidEmailAddress;
                                isInvalid += 1;
                                GlobalConstants.TDCounter += 1;
                                flagTD += 1;
                                break;


                            case 400:
                                isEmailValid = 1;
                                txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_InvalidEmailAddress;
                                isInvalid += 1;
                                GlobalConstants.TDCounter += 1;
                                flagTD += 1;

                                break;

                            default:
                                txtBlkCorrectInfo.Text = string.Empty;
                                isEmailValid = 1;
                                txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_InvalidEmailAddress;
                                isInvalid += 1;
                                GlobalConstants.TDCounter += 1;
                                flagTD += 1;

                                break;

                        }
                    }
                    else
                    {
                        isTDNotResponse = 1;
                    }
                }
                else
                {
                    isTDNotResponse = 1;
                }


                // Null-conditional access keeps the log line from throwing when the response has
                // no email part.
                string strMsg = "statusCode= " + wsResponse.status_code + " ,ok: " + OK + " ,validation_level: " + wsResponse.email?.validation_level + " ,emailstatus_code:" + wsResponse.email?.status_code + " ,emailstatus_desc: " + wsResponse.email?.status_desc + ",emailaddress: " + wsResponse.email?.address + ",emailusername: " + wsResponse.email?.username + ",emaildomain: " + wsResponse.email?.domain + ",isEmailValid: " + isEmailValid;

                LogManager.WriteToFile("Get email info from Towering data= " + strMsg, LOG_TYPE.DEBUG);

                // When the service did not respond, isEmailValid still holds whatever value it had
                // before this call, and that value decides which layout is applied.
                if (isEmailValid == 1)
                {
                    InValidEmailCtlVisibility();
                }
                else
                {
                    ValidEmailCtlVisibility();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);

                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Layout for editing after a rejection. It unlocks email and phone and shows Save, then
        /// picks the message. The later checks override the earlier ones: the first rejection shows
        /// the separate invalid-email line, and later ones use the main line. An accepted answer
        /// shows the saved-data text. A rejection after a save click shows the red invalid-email
        /// text. With no answer yet (flagTD 0) the message is kept black.
        /// </summary>
        private void InValidEmailCtlVisibility()
        {
            txtPhone.IsReadOnly = false;
            txtEmail.IsReadOnly = false;
            txtBlkInvalidEmail.Foreground = System.Windows.Media.Brushes.Red;
            btnSave.Visibility = System.Windows.Visibility.Visible;
            if (isInvalid == 1)
            {
                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Visible;
                txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_Activate_CorrectInfo;
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
            }
            else
            {
                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
            }
            if (isEmailValid == 0 && flagTD > 0)
            {
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
                txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_SaveUserInfodata;
            }
            if (flagCorrect > 0 && flagTD > 0)
            {
                txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
            }
            if (flagTD == 0)
            {
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        /// <summary>
        /// Unlocks email and phone and shows Save without changing either message line.
        /// </summary>
        private void InvalidUserDataCtlVisibility()
        {
            txtPhone.IsReadOnly = false;
            txtEmail.IsReadOnly = false;            
            
            btnSave.Visibility = System.Windows.Visibility.Visible;
        }
        
        /// <summary>
        /// Layout for confirmation. Email and phone are locked, Activate Now, Back and Save are
        /// visible, and the black confirmation prompt replaces any invalid-email line.
        /// </summary>
        private void ValidEmailCtlVisibility()
        {
            btnActivateNow.Visibility = Visibility.Visible;
            btnActivateBack.Visibility = Visibility.Visible;
            txtPhone.IsReadOnly = true;
            txtEmail.IsReadOnly = true;
            
            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
            txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_Activate_CorrectInfo;
            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
            btnSave.Visibility = System.Windows.Visibility.Visible;
            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Returns 1 when the text consists only of ASCII letters and digits, and 0 for null, empty
        /// or anything else. For example, "Ab12" gives 1 and "Ab-1" gives 0.
        /// </summary>
        private int ValidateAlphaNumeric(string txtValue)
        {
            int flagResult = 0;
            string pattern = @"^[a-zA-Z0-9]*$";
            if (string.IsNullOrEmpty(txtValue))
            {
                return flagResult;
            }
            if (Regex.IsMatch(txtValue, pattern))
            {
                flagResult = 1;
            }

            return flagResult;
        }

        private int ValidateEmailAddress(string txtValue)
        {
            int flagResult = 0;
            string pattern = @"^[_A-Za-z0-9-\+]+(\.[_A-Za-z0-9-]+)*@[A-Za-z0-9-]+(\.[A-Za-z0-9]+)*(\.[A-Za-z]{2,})$";
            if (string.IsNullOrEmpty(txtValue))
            {
                return flagResult;
            }
            if (Regex.IsMatch(txtValue, pattern))
            {
                flagResult = 1;
            }
                      

            return flagResult;
        }

        /// <summary>
        /// Returns 1 for a phone number that, after removing '-' and '/', is 8 to 17 characters
        /// long and parses as a 64-bit integer. For example, "555-123-4567" becomes "5551234567",
        /// ten digits, and gives 1. Seventeen digits always fit in Int64, so the parse fails only
        /// on other characters. Length is measured before Trim, so spaces count toward it.
        /// </summary>
        private int ValidatePhone(string txtValue)
        {
            txtValue = txtValue.Replace("-", "");
            txtValue = txtValue.Replace("/", "");
            int flagResult = 0;
            if (string.IsNullOrEmpty(txtValue) || txtValue.Length < 8)
            {
                return flagResult;
            }
            if (string.IsNullOrEmpty(txtValue) || txtValue.Length > 17)
            {
                return flagResult;
            }
            try
            {
                Convert.ToInt64(txtValue.Trim());
                flagResult = 1;
            }
            catch (Exception ex)
            {
                return flagResult;
            }
            return flagResult;
        }

        /// <summary>
        /// Checks email format first and phone second, stopping at the first failure. It writes the
        /// red message, sets flagResultEmail or flagResultPhone, and returns 0. It returns 1 only
        /// when both pass.
        /// </summary>
        private int ValidateControl()
        {
            txtBlkInvalidEmail.Text = "";
            int flagResult = 1;
            flagResultEmail = 0;
            flagResultPhone = 0;

            if (ValidateEmailAddress(txtEmail.Text) == 0)
            {
                flagResult = 0;
                txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                flagResultEmail = 1;
                return flagResult;
            }
            else if (ValidatePhone(txtPhone.Text) == 0)
            {
                flagResult = 0;
                txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidPhone;
                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                flagResultPhone = 1;
                return flagResult;
            }
            return flagResult;
        }

        /// <summary>
        /// Save works in two modes chosen by its label. In Update mode it unlocks email and phone,
        /// switches to Save and marks the email for a recheck, without counting an attempt. In Save
        /// mode it validates the format, then either rechecks and saves a changed email, saves a
        /// changed phone, or only updates messages. The finally block always refreshes the
        /// baselines and, in Save mode, counts the attempt and locks the fields.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int flagTryToSaveUserdata = 0;
            int flagIsSave = 0;
            int flagIsSavePhone = 0;
            try
            {
                if (btnSave.Content == CultureResources.Resources.Preferences_Activate_Update)
                {
                    InValidEmailCtlVisibility();
                    btnSave.Content = CultureResources.Resources.Preferences_Activate_Save;
                    flagRecheckEmail = 3;
                    // This keeps the finally block from counting an attempt or locking the fields
                    // that were just unlocked.
                    flagTryToSaveUserdata = 1;
                    txtEmail.SetResourceReference(StyleProperty, "TextActivateWhite");
                    txtPhone.SetResourceReference(StyleProperty, "TextActivateWhite");
                }
                else
                {
                    btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;

                    flagRecheckEmail = 0;
                    // With no service answer yet, the neutral saved-data text is shown in black
                    // before validation may replace it.
                    if (flagTD == 0)
                    {
                        txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Black;
                        txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_SaveUserInfodata;
                    }
                    txtEmail.SetResourceReference(StyleProperty, "TextActivateGray");
                    txtPhone.SetResourceReference(StyleProperty, "TextActivateGray");
                    try
                    {
                        int flagResult = ValidateControl();
                        if (flagResult == 0)
                        {
                            // Returning here still runs the finally block. The failing text
                            // becomes the new baseline, the attempt is counted, the fields are
                            // locked again, and the format error is shown.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.WriteToFile(" exception in validate control error=" + ex.Message, LOG_TYPE.ERROR);
                    }
                    // The third attempt was already used on an earlier click. The controls are
                    // disabled, but the comparisons below still run for this click.
                    if (countAttempt == 3)                 {
                        btnSave.IsEnabled = false;
                        btnActivateBack.IsEnabled = false;
                        txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_DisableSaveMsg;
                        txtBlkInvalidEmail.Foreground = System.Windows.Media.Brushes.Red;
                        txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Visible; 
                        txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                    }
                    // The comparison is against the baseline from FetchDetails or from the
                    // previous click's finally block, so an edit counts as a change only once.
                    if (GlobalConstants.oldEmailID != txtEmail.Text)
                    {
                        flagPhone = 0; 
                        CheckValidEmail(txtEmail.Text);
                        if (isEmailValid == 1 && countAttempt == 3)
                        {
                            btnSave.IsEnabled = false;
                            btnActivateBack.IsEnabled = false;
                            txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_DisableSaveMsg;
                            txtBlkInvalidEmail.Foreground = System.Windows.Media.Brushes.Red;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Visible;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                        }
                        // The new address is sent only when the service accepted it and answered.
                        // A server failure with attempts left shows the server's text and keeps
                        // the fields editable. A failure on the third attempt confirms the fields
                        // as they are and relabels the button Update.
                        if (isEmailValid == 0 && isTDNotResponse == 0)
                        {
                            string msgStatus = UpdateUserInfoinIMantraDB();
                            if (msgStatus != "SUCCESS" && countAttempt < 3)
                            {
                                flagIsSave = 0;
                                flagIsSavePhone = 0;
                                txtBlkCorrectInfo.Text = msgStatus;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                InValidEmailCtlVisibility();
                                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                                txtBlkCorrectInfo.Text = msgStatus;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                                LogManager.WriteToFile("SaveUser info to iMantra failed , time hit times = " + countAttempt + " msg return from iMantra url with failed reason = " + msgStatus, LOG_TYPE.DEBUG);
                            }
                            else if (msgStatus == "SUCCESS")
                            {
                                // Tells the finally block to show the saved-data text and, on the
                                // third attempt, to disable further saving.
                                flagIsSave = 1;
                            }
                            else
                            {
                                ValidEmailCtlVisibility();
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                                LogManager.WriteToFile("SaveUser info to iMantra failed ,now activation process started after time hit times = " + countAttempt, LOG_TYPE.DEBUG);
                            }
                            
                            
                        }
                        else if (isTDNotResponse == 1)
                        {
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_TDNotResponse;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;

                            string strMsg1 = "After Update Activation emailid  Towering data is not responding currently for  emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                            LogManager.WriteToFile("Get email info from Towering data After Update Activation emailid= " + strMsg1, LOG_TYPE.DEBUG);
                        }
                        else
                        {
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                            string strMsg1 = "After Update Activation emailid isstill  not valid as per Towering data emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                            LogManager.WriteToFile("Get email info from Towering data After Update Activation emailid= " + strMsg1, LOG_TYPE.DEBUG);
                        }

                    }
                    else if (GlobalConstants.oldPhone != txtPhone.Text)
                    {
                        flagPhone++;
                        string msgStatus = string.Empty;
                        if (isEmailValid == 0 && isTDNotResponse == 0)
                        {
                             msgStatus = UpdateUserInfoinIMantraDB();
                        }
                        if (isEmailValid == 1)
                        {
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                            
                            if (countAttempt == 3)
                            {
                                btnSave.IsEnabled = false;
                                btnActivateBack.IsEnabled = false;
                                txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_DisableSaveMsg;
                                txtBlkInvalidEmail.Foreground = System.Windows.Media.Brushes.Red;
                                txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Visible;
                                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                            }

                        }
                        else if (msgStatus != "SUCCESS" && countAttempt < 3 && isEmailValid==0)
                        {
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                            txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                            InValidEmailCtlVisibility();
                            txtBlkCorrectInfo.Text = msgStatus;
                            LogManager.WriteToFile("SaveUser info to iMantra failed when only phone no try to save , time hit times = " + countAttempt + " msg return from iMantra url with failed reason = " + msgStatus, LOG_TYPE.DEBUG);
                        }
                        else if (msgStatus == "SUCCESS")
                        {
                            flagIsSavePhone = 1;
                        }
                        else
                        {
                            ValidEmailCtlVisibility();
                            btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                            LogManager.WriteToFile("SaveUser info to iMantra failed ,now activation process started after time hit times = " + countAttempt, LOG_TYPE.DEBUG);
                        }
                        
                        if (isTDNotResponse == 1)
                        {
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_TDNotResponse;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;

                            string strMsg1 = "After Update Activation emailid  Towering data is not responding currently for  emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                            LogManager.WriteToFile("Get email info from Towering data After Update Activation emailid= " + strMsg1, LOG_TYPE.DEBUG);
                        }
                    }
                    else
                    {
                        // Neither field changed. Only the invalid-email message and, on the third
                        // attempt, the lockout are applied, and nothing is sent.
                        if (isEmailValid == 1)
                        {
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                            if (countAttempt == 3)
                            {
                                btnSave.IsEnabled = false;
                                btnActivateBack.IsEnabled = false;
                                txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_DisableSaveMsg;
                                txtBlkInvalidEmail.Foreground = System.Windows.Media.Brushes.Red;
                                txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Visible;
                                txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                            }
                        }
                        LogManager.WriteToFile(" Try to SaveUser info to iMantra without changing email and phone after time hit times = " + countAttempt, LOG_TYPE.DEBUG);
                    }
                }
            }
            catch (Exception ex)
            {
                // LockControls(true) hides the waiting indicator in case an earlier step left it
                // visible.
                LockControls(true);
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
            finally
            {
                // Baselines always move to the current text. A later Save with no further edits
                // therefore takes the unchanged branch and sends nothing.
                GlobalConstants.oldEmailID = txtEmail.Text;
                GlobalConstants.oldPhone = txtPhone.Text;
                if (flagTryToSaveUserdata == 0)
                {
                    countAttempt += 1;
                    txtPhone.IsReadOnly = true;
                    txtEmail.IsReadOnly = true;
                }
                // A successful save on the third attempt disables Save and Back and shows the
                // saved-data text rather than the lockout text.
                if (flagIsSave == 1 && countAttempt == 3)
                {
                    btnSave.IsEnabled = false;
                    btnActivateBack.IsEnabled = false;
                    txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                    txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_SaveUserInfodata;
                }
                else if (flagIsSave == 2 && countAttempt == 3)
                {
                    btnSave.IsEnabled = false;
                    btnActivateBack.IsEnabled = false;
                    txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                    txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_SaveUserPhoneInfodata;
                }
                else if (flagIsSave == 1)
                {
                    txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                    txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_SaveUserInfodata;
                    
                }
                else if (flagIsSavePhone == 1)
                {
                    txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                    txtBlkCorrectInfo.Text = CultureResources.Resources.Preferences_SaveUserPhoneInfodata;
                }
                else if (countAttempt == 3)
                {
                    btnSave.IsEnabled = false;
                    btnActivateBack.IsEnabled = false;
                    if (flagPhone > 0)
                    {
                        txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_DisableSavePhoneMsg;
                    }
                    else
                    {
                        txtBlkInvalidEmail.Text = CultureResources.Resources.Preference_Activate_DisableSaveMsg;
                    }
                    txtBlkInvalidEmail.Foreground = System.Windows.Media.Brushes.Red;
                    txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Visible;
                    txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                }
                flagCorrect += 1;
                // While the button reads Save the user is editing, so the message line is hidden.
                // Otherwise it is shown unless the lockout message replaced it.
                if (btnSave.Content == CultureResources.Resources.Preferences_Activate_Save)
                {
                    txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (countAttempt != 3)
                {
                    txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                }
                // Applied last so a format error from ValidateControl is the text the user finally
                // sees.
                if (flagResultEmail == 1)
                {
                    txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidEmail;
                    txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                }
                else if (flagResultPhone == 1)
                {
                    txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_InvalidPhone;
                    txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Validates the format, then rechecks the email with TowerDataService. For an accepted
        /// address msgStatus is a fixed empty local. With fewer than three attempts the fields are
        /// therefore unlocked under an empty red message, and from the third attempt on activation
        /// starts on the worker. A rejected address is only logged. When the service gives no
        /// answer, isEmailValid keeps its earlier value.
        /// </summary>
        private void btnUpdateActivate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int flagResult = ValidateControl();
                try
                {
                    if (flagResult == 0)
                    {
                        // Returning inside the inner try leaves the handler. The empty catch only
                        // covers the log call below it.
                        return;
                    }
                    string strMsg = "User has been  opted Update Activation after emailid is not valid as per Towering data emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                    LogManager.WriteToFile("Get email info from Towering data before Update Activation emailid= " + strMsg, LOG_TYPE.DEBUG);
                }
                catch (Exception ex)
                {
                }
                CheckValidEmail(txtEmail.Text);
                if (isEmailValid == 0)
                {
                    string msgStatus = "";
                    if (msgStatus != "SUCCESS" && countAttempt < 3)
                    {
                        txtBlkCorrectInfo.Text = msgStatus;
                        txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                        txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                        InValidEmailCtlVisibility();
                        LogManager.WriteToFile("SaveUser info to iMantra failed , time hit times = " + countAttempt + " msg return from iMantra url with failed reason = " + msgStatus, LOG_TYPE.DEBUG);
                    }
                    else
                    {
                        LogManager.WriteToFile("SaveUser info to iMantra failed ,now activation process started after time hit times = " + countAttempt, LOG_TYPE.DEBUG);
                        LockControls(false);
                        m_oWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    try
                    {
                        string strMsg1 = "After Update Activation emailid isstill  not valid as per Towering data emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                        LogManager.WriteToFile("Get email info from Towering data After Update Activation emailid= " + strMsg1, LOG_TYPE.DEBUG);
                    }
                    catch (Exception ex) { }
                }
            }
            catch (Exception ex)
            {
                LockControls(true);
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);

                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }

        }

        /// <summary>
        /// Starts activation, first asking for confirmation when the last check rejected the email.
        /// Answering No sets isEmailValid to 2 and stops. Because 2 is not 1, the next click of
        /// this button starts activation without asking again.
        /// </summary>
        private void btnSkipActivate_Click(object sender, RoutedEventArgs e)
        {
            if (isEmailValid == 1)
            {
                string alertMsg = CultureResources.Resources.Preference_Activate_InvalidEmailAlert;
                // The Yes/No prompt uses the fixed caption "Setup". Only a Yes answer continues to
                // activation.
                MessageBoxResult res = MessageBox.Show(alertMsg, "Setup", MessageBoxButton.YesNo);
                if (res == MessageBoxResult.Yes)
                {
                    try
                    {
                        string strMsg1 = "User has been skiped email validation and opted SkipActivation emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                        LogManager.WriteToFile("Get email info from Towering data= " + strMsg1, LOG_TYPE.DEBUG);
                    }
                    catch (Exception ex) { }
                }
                else
                {
                    isEmailValid = 2;
                    return;
                }
            }
            try
            {
                // The waiting indicator is shown before the worker starts.
                // m_oWorker_RunWorkerCompleted hides it again.
                LockControls(false);
                m_oWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                LockControls(true);
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);

                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Returns the Base64 text of the string's UTF-8 bytes. For example, "ab" becomes bytes
        /// 0x61 0x62 and then "YWI=".
        /// </summary>
        private string Base64Encode(string base64EncodingData)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(base64EncodingData);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Serializes any object with XmlSerializer for its runtime type into an in-memory UTF-8
        /// stream. It returns the stream's bytes decoded back into a string.
        /// </summary>
        private string CreateXML(object ServiceObject)
        {
            string xmlString = null;
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(ServiceObject.GetType());
            System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, ServiceObject);
            // The writer's BaseStream is the same MemoryStream it was built on, so this
            // reassignment still refers to the serialized bytes.
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            xmlString = UTF8ByteArrayToString(memoryStream.ToArray());
            return xmlString;
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 with a default UTF8Encoding instance.
        /// </summary>
        private string UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters);
            return (constructedString);
        }



        /// <summary>
        /// Sends the current access code, email and phone to SDActivation.UpdateCustomerInfo. It
        /// returns "SUCCESS", the service's error text with NULs removed, or "Error" after an
        /// exception. It returns an empty string when no SDActivation reference is available.
        /// Callers test only for "SUCCESS".
        /// </summary>
        private string UpdateUserInfoinIMantraDB()
        {
            string strResult = "";
            try
            {
                if (SDActivation.SDActivate == null)
                {
                    SDActivation.SDActivate = SDActivation.GetSDActivationReference();
                }

                if (SDActivation.SDActivate != null)
                {
                    string errorMessage = string.Empty;
                    // Slashes are removed from the box itself, and hyphens only from the value
                    // sent. For example, "555/123-4567" leaves "555123-4567" in the box and sends
                    // "5551234567".
                    txtPhone.Text = txtPhone.Text.Replace("/", "");
                    bool isSucceed = SDActivation.SDActivate.UpdateCustomerInfo(txtEntAccessCode.Text, txtEmail.Text, txtPhone.Text.Replace("-", ""), ref errorMessage);
                    if (isSucceed)
                    {
                        strResult = "SUCCESS";
                        string logMsg = "Successfully updated user info iMantra DB with Phone= " + txtPhone.Text + " ,for accessCode" + txtEntAccessCode.Text + "  ,for email" + txtEmail.Text + " ,isSucceed" + isSucceed;
                        LogManager.WriteToFile("Get email info from Towering data= " + logMsg, LOG_TYPE.DEBUG);
                    }
                    else
                    {
                        strResult = errorMessage.Replace("\0", "");

                        string logMsg = "Error in  updated user info iMantra DB with Phone= " + txtPhone.Text + " ,for accessCode" + txtEntAccessCode.Text + "  ,for email" + txtEmail.Text + " ,isSucceed" + isSucceed;
                        LogManager.WriteToFile("Get email info from Towering data= " + logMsg, LOG_TYPE.ERROR);
                    }

                }
            }
            catch (Exception ex)
            {
                strResult = "Error";
                string logMsg = "Exception ocuured in updated user info iMantra DB with Phone= " + txtPhone.Text + " ,for accessCode" + txtEntAccessCode.Text + " ,for email" + txtEmail.Text + " ,isSucceed" + isSucceed + " ,error" + ex.Message;
                LogManager.WriteToFile("Get email info from Towering data= " + logMsg, LOG_TYPE.ERROR);
            }
            return strResult;
        }

        /// <summary>
        /// Records a TowerDataService hit count for an access code through RecordTowerDataHit. On
        /// success TDCounter is set to 0. Failures and exceptions are only logged, so callers
        /// cannot tell whether the count was stored.
        /// </summary>
        private void InsertTowerDataCounter(string accessCode, int count)
        {
            try
            {
                if (SDActivation.SDActivate == null)
                {
                    SDActivation.SDActivate = SDActivation.GetSDActivationReference();
                }

                if (SDActivation.SDActivate != null)
                {
                    string errorMessage = string.Empty;
                    bool isSucceed = SDActivation.SDActivate.RecordTowerDataHit(accessCode, count.ToString(), ref errorMessage);
                    if (isSucceed)
                    {
                        string logMsg = "Successfully inserted Toder data count into DB with count= " + count + " ,for accessCode" + accessCode + " ,isSucceed" + isSucceed;
                        LogManager.WriteToFile("Get email info from Towering data= " + logMsg, LOG_TYPE.DEBUG);
                        GlobalConstants.TDCounter = 0;
                    }
                    else
                    {
                        string logMsg = "Error occured during inserted Toder data count into DB with count= " + count + " ,for accessCode" + accessCode + " ,isSucceed" + isSucceed;
                        LogManager.WriteToFile("Get email info from Towering data= " + logMsg, LOG_TYPE.ERROR);
                    }

                }
            }
            catch (Exception ex)
            {
                string logMsg = "Error occured during inserted Toder data count into DB with count= " + count + " ,for accessCode" + accessCode + " ,isSucceed" + isSucceed + " ,error" + ex.Message;
                LogManager.WriteToFile("Get email info from Towering data= " + logMsg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Starts activation. When VerifyWithTD is "true", a changed email forces a recheck. A
        /// rejected address needs a Yes answer, and an accepted one is saved to the server first.
        /// No answer from TowerDataService blocks activation with a message. Without a recheck,
        /// only a rejected address prompts. When VerifyWithTD is anything else, the worker starts
        /// at once. The finally block runs even after a return, so every click counts an attempt
        /// and records any unrecorded TDCounter.
        /// </summary>
        private void btnActivateNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GlobalConstants.VerifyWithTD == "true")
                {
                    if (GlobalConstants.oldEmailID != txtEmail.Text)
                    {
                        // A changed address always forces a recheck, in addition to the recheck
                        // already requested by the Update click in btnSave_Click.
                        flagRecheckEmail = 3;
                    }
                    if (flagRecheckEmail == 3)
                    {
                        CheckValidEmail(txtEmail.Text);
                        if (isEmailValid == 1)
                        {
                            string alertMsg = CultureResources.Resources.Preference_Activate_InvalidEmailAlert;
                            MessageBoxResult res = MessageBox.Show(alertMsg, "Setup", MessageBoxButton.YesNo);
                            if (res == MessageBoxResult.Yes)
                            {
                                try
                                {
                                    string strMsg1 = "User has been skiped email validation and opted SkipActivation emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                                    LogManager.WriteToFile("Get email info from Towering data= " + strMsg1, LOG_TYPE.DEBUG);
                                    LogManager.WriteToFile("LockControls = 1", LOG_TYPE.DEBUG);
                                    LockControls(false);
                                    m_oWorker.RunWorkerAsync();
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteToFile("There is an error in activate with invalid emailid with yes option sd = error=" + ex.Message, LOG_TYPE.ERROR);
                                }
                            }
                            else
                            {
                                // Declining keeps isEmailValid at 1, so the next Activate Now
                                // click asks again.
                                isEmailValid = 1;
                                return;
                            }
                        }
                        // After a Yes answer above the worker is already busy, and the IsBusy test
                        // keeps this line from starting it a second time.
                        if (isEmailValid == 1 && countAttempt == 3 && !m_oWorker.IsBusy)
                        {
                            LogManager.WriteToFile("LockControls = 2", LOG_TYPE.DEBUG);
                            LockControls(false);
                            m_oWorker.RunWorkerAsync();

                        }
                        if (isEmailValid == 0 && isTDNotResponse == 0)
                        {
                            string msgStatus = "";
                            try
                            {
                                msgStatus = UpdateUserInfoinIMantraDB();
                            }
                            catch (Exception ex)
                            {
                                LogManager.WriteToFile("There is an error in update data in iMantra un case user activate after change emailid without save it sd = error=" + ex.Message, LOG_TYPE.ERROR);
                            }
                            // Both branches start activation. The first also shows the server's
                            // failure text and unlocks the fields, so activation goes ahead even
                            // when saving the new details failed with attempts left.
                            if (msgStatus != "SUCCESS" && countAttempt < 3)
                            {
                                txtBlkCorrectInfo.Text = msgStatus;
                                txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;
                                txtBlkCorrectInfo.Margin = new Thickness(0, 0, 0, 5);
                                InValidEmailCtlVisibility();
                                LogManager.WriteToFile("start activation 1 = ", LOG_TYPE.DEBUG);
                                LockControls(false);
                                LogManager.WriteToFile("end lock control = f", LOG_TYPE.DEBUG);
                                m_oWorker.RunWorkerAsync();
                                LogManager.WriteToFile("end activation 1  = ", LOG_TYPE.DEBUG);
                                flagRecheckEmail = 0;
                            }
                            else
                            {
                                ValidEmailCtlVisibility();
                                btnSave.Content = CultureResources.Resources.Preferences_Activate_Update;
                                LogManager.WriteToFile("SaveUser info to iMantra SUCCESS ,now activation process started after time hit times = " + countAttempt, LOG_TYPE.DEBUG);
                                LogManager.WriteToFile("LockControls = 3", LOG_TYPE.DEBUG);
                                LockControls(false);
                                m_oWorker.RunWorkerAsync();
                                flagRecheckEmail = 0;
                            }
                        }
                        else if (isTDNotResponse == 1)
                        {
                            // No answer from TowerDataService: activation is not started, and the
                            // service-unavailable message is shown.
                            txtBlkCorrectInfo.Text = CultureResources.Resources.Preference_TDNotResponse;
                            txtBlkCorrectInfo.Visibility = System.Windows.Visibility.Visible;
                            txtBlkInvalidEmail.Visibility = System.Windows.Visibility.Hidden;
                            txtBlkCorrectInfo.Foreground = System.Windows.Media.Brushes.Red;

                            string strMsg1 = "After Update Activation emailid  Towering data is not responding currently for  emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                            LogManager.WriteToFile("Get email info from Towering data After Update Activation emailid= " + strMsg1, LOG_TYPE.DEBUG);
                        }
                        else
                        {
                            try
                            {
                                flagRecheckEmail = 0;
                                string strMsg1 = "After Update Activation emailid isstill  not valid as per Towering data emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                                LogManager.WriteToFile("Get email info from Towering data After Update Activation emailid= " + strMsg1, LOG_TYPE.DEBUG);
                            }
                            catch (Exception ex)
                            {
                                LogManager.WriteToFile("There is an error in activate 3 sd = error=" + ex.Message, LOG_TYPE.ERROR);
                            }
                        }
                    }
                    else
                    {
                        // No recheck needed. An earlier rejection still requires a Yes answer, and
                        // otherwise activation starts directly.
                        if (isEmailValid == 1)
                        {
                            string alertMsg = CultureResources.Resources.Preference_Activate_InvalidEmailAlert;
                            MessageBoxResult res = MessageBox.Show(alertMsg, "Setup", MessageBoxButton.YesNo);
                            if (res == MessageBoxResult.Yes)
                            {
                                try
                                {
                                    string strMsg1 = "User has been skiped email validation and opted SkipActivation emailId= " + txtEmail.Text + " ,isEmailValid" + isEmailValid;

                                    LogManager.WriteToFile("Get email info from Towering data= " + strMsg1, LOG_TYPE.DEBUG);
                                    LogManager.WriteToFile("LockControls = 1", LOG_TYPE.DEBUG);
                                    LockControls(false);
                                    m_oWorker.RunWorkerAsync();
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteToFile("There is an error in  activate  emailid=1 with yes option sd = error=" + ex.Message, LOG_TYPE.ERROR);
                                }
                            }
                            else
                            {
                                isEmailValid = 1;
                                return;
                            }
                        }
                        LogManager.WriteToFile("start activation3= ", LOG_TYPE.DEBUG);
                        LockControls(false);
                        LogManager.WriteToFile("end lock control = f", LOG_TYPE.DEBUG);
                        m_oWorker.RunWorkerAsync();
                        LogManager.WriteToFile("end activation3 = ", LOG_TYPE.DEBUG);
                    }
                }
                else
                {
                    LogManager.WriteToFile("start activation without tower data = ", LOG_TYPE.DEBUG);
                    LockControls(false);
                    m_oWorker.RunWorkerAsync();
                    LogManager.WriteToFile("end activation without tower data = ", LOG_TYPE.DEBUG);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteToFile("There is an error in activation sd = error=" + ex.Message, LOG_TYPE.ERROR);
                LockControls(true);
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
            finally
            {
                // Counted for every click, including the early returns after a No answer.
                countAttempt += 1;
                try
                {
                    // Records any TowerDataService hits from this session that have not been
                    // recorded yet. It is skipped once TDCounterSave is 1.
                    if (GlobalConstants.TDCounterSave == 0 && GlobalConstants.TDCounter>0)
                    {
                        InsertTowerDataCounter(txtEntAccessCode.Text, GlobalConstants.TDCounter);
                        GlobalConstants.TDCounter = 0;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteToFile("error to save  Towering data counter value= " + GlobalConstants.TDCounter + "exception:" + ex.Message, LOG_TYPE.ERROR);

                }

            }
        }

        /// <summary>
        /// Passing false shows the preferences window's waiting indicator, and passing true hides
        /// it.
        /// </summary>
        private void LockControls(bool isEnabled)
        {
            if (isEnabled)
            {
                preferences.WaitingVisible = System.Windows.Visibility.Hidden;
                return;
            }
            else
            {
                preferences.WaitingVisible = System.Windows.Visibility.Visible;
                return;
            }
        }

        /// <summary>
        /// Runs after every worker run, including runs whose exception DoWork caught and logged, so
        /// the indicator is always hidden again.
        /// </summary>
        private void m_oWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LockControls(true);
        }

        void m_oWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on the worker thread. It reads the access code through the Dispatcher, calls
        /// StartActivation with the SDActivation reference obtained earlier by FetchDetails, then
        /// switches to the activated view or shows the error on the UI thread. An exception here is
        /// logged, and the completed handler still hides the indicator.
        /// </summary>
        void m_oWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Only the activation call runs on the worker thread; the page is read and updated
                // on the UI thread.
                string accessCode = (string)this.Dispatcher.Invoke((Func<string>)(() => txtEntAccessCode.Text.Trim()));
                // Set before the call so readers cannot see true from an earlier run while this
                // one is in progress.
                IsActivateNow = false;
                string errorMessage = string.Empty;
                IsSucceed = SDActivation.StartActivation(SDActivation.SDActivate, accessCode, ref errorMessage);
                this.Dispatcher.Invoke((Action)(() =>
                    {
                        if (IsSucceed)
                        {
                            IsActivateNow = true;
                            txtBlkActivateInfo.Visibility = System.Windows.Visibility.Visible;
                            grdActAllSubscriptions.Visibility = Visibility.Hidden;
                            grdActAllSubscriptions.Height = 0;
                            grdActAllSubscriptions.MinHeight = 0;
                            grdActAllSubscriptions.MaxHeight = 0;
                            grdActByAccessCode.Visibility = Visibility.Hidden;
                            grdActByAccessCode.Height = 0;
                            grdActByAccessCode.MinHeight = 0;
                            grdActByAccessCode.MaxHeight = 0;
                            grdActByAccessCode.Visibility = Visibility.Hidden;
                            grdActByAccessCode.Height = 0;
                            grdActByAccessCode.MinHeight = 0;
                            grdActByAccessCode.MaxHeight = 0;
                            // The code is copied into the activated view's box before IsActivated
                            // rebuilds the page, so AccessCode returns it afterwards.
                            txtEnterAccessCode.Text = txtEntAccessCode.Text;
                            // Setting the property, not the field, runs the setter that swaps in
                            // the activated layout.
                            IsActivated = true;

                            if (OnActivate != null)
                            {
                                OnActivate(sender, e);                                
                            }   
                        }
                        else
                        {
                            // isFetchDetails is false here, so unknown codes map to the generic
                            // activation-failure text rather than the fetch-failure text.
                            string msg = GetErrorMsg(errorMessage.Replace("\0", ""), false);
                            MessageBox.Show(msg);
                        }
                    }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);

                string msg;
                string fileName = "UcActivationPreferences";
                int lineNum = stackFrame.GetFileLineNumber();
                string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                msg = string.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNum.ToString(), methodName, fileName, ex.Source);
                LogManager.WriteToFile(msg, LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Maps an error code from the services, or one of this page's own keys, to a localized
        /// message. Some messages are formatted with the product name. For example, ERR_WEB_SERVICE
        /// is formatted while IDS_ERR_WEB_SERVICE is returned as stored. An empty or unknown code
        /// returns the fetch-failure or activation-failure text, depending on isFetchDetails.
        /// </summary>
        private string GetErrorMsg(string errorCode, bool isFetchDetails)
        {
            switch (errorCode)
            {
                case "EMPTY_ACCESS_CODE":
                    return CultureResources.Resources.EMPTY_ACCESS_CODE;
                case "ERR_WEB_SERVICE":
                    return string.Format(CultureResources.Resources.ERR_WEB_SERVICE, GlobalVariables.MainObj.ProductName);
                case "ERR_NOACTIVE_ACCESSKEY":
                    return CultureResources.Resources.ERR_NOACTIVE_ACCESSKEY;
                case "ERR_INVALID_ACCESSCODE":
                    return CultureResources.Resources.ERR_INVALID_ACCESSCODE;
                case "ERR_COMM_ERR":
                    return string.Format(CultureResources.Resources.ERR_COMM_ERR, GlobalVariables.MainObj.ProductName);
                case "ERR_INVALID_RESPONSE":
                    return string.Format(CultureResources.Resources.ERR_INVALID_RESPONSE, GlobalVariables.MainObj.ProductName);
                case "ERR_LOCKED_ACCESSCODE":
                    return string.Format(CultureResources.Resources.ERR_LOCKED_ACCESSCODE, GlobalVariables.MainObj.ProductName);
                case "ERR_NO_INTERNET":
                    return CultureResources.Resources.ERR_NO_INTERNET;
                case "IDS_ERR_WEB_SERVICE":
                    return CultureResources.Resources.IDS_ERR_WEB_SERVICE;
                case "IDS_ERR_NOACTIVEACESSKEY":
                    return CultureResources.Resources.IDS_ERR_NOACTIVEACESSKEY;
                case "IDS_ERR_INVALID_LICENSE":
                    return CultureResources.Resources.IDS_ERR_INVALID_LICENSE;
                case "IDS_COMM_ERR":
                    return CultureResources.Resources.IDS_COMM_ERR;
                case "ERR_NET_CONNECTIVITY":
                    return CultureResources.Resources.ERR_NET_CONNECTIVITY;

                case "DOTNET3_5_NOT_INSTLLED":
                    return CultureResources.Resources.DOTNET3_5_NOT_INSTLLED;
                case "NO_RESULT_FROM_WEBSERVICE":
                    return CultureResources.Resources.NO_RESULT_FROM_WEBSERVICE;
                case "EXCEPTION_FROM_WEBSERVICE":
                    return CultureResources.Resources.EXCEPTION_FROM_WEBSERVICE;

                case "IDS_ERR_LOCKSUBC_WEBSERV_ERROR":
                    return CultureResources.Resources.IDS_ERR_LOCKSUBC_WEBSERV_ERROR;
                case "IDS_ERR_LOCKSUBS_FAIL":
                    return CultureResources.Resources.IDS_ERR_LOCKSUBS_FAIL;
                case "ERR_CREATE_CONFIG_FILE":
                    return CultureResources.Resources.ERR_CREATE_CONFIG_FILE;
                case "ERR_ENCRYPT_CONFIG_FILE":
                    return CultureResources.Resources.ERR_ENCRYPT_CONFIG_FILE;
                case "ERR_NO_RECORDFOUND":
                    return CultureResources.Resources.ERR_NO_RECORDFOUND;
                case "Preferences_Activate_Error_Blank":
                    return CultureResources.Resources.Preferences_Activate_Error_Blank;
                case "Preferences_Activate_UC_LoginError":
                    return CultureResources.Resources.Preferences_Activate_UC_LoginError;
                case "Preferences_Activate_UC_ProductError":
                    return CultureResources.Resources.Preferences_Activate_UC_ProductError;
                case "Preferences_Activate_UC_Error_User":
                    return CultureResources.Resources.Preferences_Activate_UC_Error_User;
                case "Preferences_Activate_UC_Error_Password":
                    return CultureResources.Resources.Preferences_Activate_UC_Error_Password;
                case "Preference_InvalidSalutation":
                    return CultureResources.Resources.Preference_InvalidSalutation;
                case "Preference_InvalidFIrstName":
                    return CultureResources.Resources.Preference_InvalidFIrstName;
                case "Preference_InvalidLastName":
                    return CultureResources.Resources.Preference_InvalidLastName;
                case "Preference_InvalidEmail":
                    return CultureResources.Resources.Preference_InvalidEmail;
                case "Preference_InvalidPhone":
                    return CultureResources.Resources.Preference_InvalidPhone;
                case "Preference_InvalidMailbox":
                    return CultureResources.Resources.Preference_InvalidMailbox;
                case "Preference_InvalidEmailDomain":
                    return CultureResources.Resources.Preference_InvalidEmailDomain;
                case "Preference_Activate_InvalidEmailAlert":
                    return CultureResources.Resources.Preference_Activate_InvalidEmailAlert;

                default:
                    if (isFetchDetails)
                    {
                        return CultureResources.Resources.Preferences_Activate_Failed_Fetch;
                    }
                    return CultureResources.Resources.Preferences_Activate_Failed_Activate;
            }
        }

        /// <summary>
        /// Returns true when the string contains at least one character outside 0 to 9. For
        /// example, "7" gives false and "a" or "7a" gives true, while an empty string gives false.
        /// The input handlers use true to reject input.
        /// </summary>
        private static bool IsTextNumeric(string str)
        {
            Regex reg = new Regex("[^0-9]");
            return reg.IsMatch(str);
        }
        #endregion
    }
}
