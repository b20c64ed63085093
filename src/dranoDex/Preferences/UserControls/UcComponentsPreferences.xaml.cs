using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using calnoTo.Interface;
using calnoTo.Utility;
using calnoTo.Class;

namespace dranoDex.Preferences.UserControls
{
    /// <summary>
    /// This file is used for the component preferences
    /// </summary>
    public partial class UcComponentsPreferences : UserControl, IComponentsPreference
    {
        #region Private Section

        /// <summary>
        /// This field is used to store whether the component status is changed or not
        /// </summary>
        private bool isChanged;

        /// <summary>
        /// This field is used to store the list of run components at startup
        /// </summary>
        private IList<DisplayableWidgetItem> runComponentsAtStartUp;

        /// <summary>
        /// This field is used to store the list of unavailable components
        /// </summary>
        private IList<DisplayableWidgetItem> unavailableComponents;        

        #endregion

        #region Public Section

        /// <summary>
        /// This delegate is used to notify the application when the apply button is clicked
        /// </summary>
        /// <param name="sender">This parameter is used to get the event fired object</param>
        /// <param name="e">This parameter is used to get the routed event arguments</param>
        public delegate void ApplyHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// This event is used for applying the component status and notify to the application if any modification made in this file
        /// </summary>
        public event ApplyHandler OnApply;

        /// <summary>
        /// This property is used to get or set the value whether component status is changed or not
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
        /// This property is used to set or get the list of components which are run at start up
        /// </summary>
        public IList<DisplayableWidgetItem> RunComponentsAtStartUp
        {
            get
            {
                return runComponentsAtStartUp;
            }
            set
            {
                runComponentsAtStartUp = value;
            }
        }

        /// <summary>
        /// This property is used to set or get the list of unavilable components
        /// </summary>
        public IList<DisplayableWidgetItem> UnavailableComponents
        {
            get
            {
                return unavailableComponents;
            }
            set
            {
                unavailableComponents = value;
            }
        }

        #region UcComponentsPreferences

        /// <summary>
        /// UcComponentsPreferences constructor is used to initialize the UcComponentsPreferences object
        /// </summary>
        public UcComponentsPreferences()
        {
            InitializeComponent();
            // This subscribes the four toggle handlers. Calling BindInitialData again adds a
            // second subscription, so each toggle would update state twice and log failures twice.
            BindInitialData();
        }
         
        #endregion UcComponentsPreferences        
        #region UnavailableComponentState_Checked

        /// <summary>
        /// This method is used to check the unavailable component state
        /// </summary>
        /// <param name="sender">This parameter is used to get the event fired object</param>
        /// <param name="e">This parameter is used to get the routed event arguments</param>
        private void UnavailableComponentState_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // This key selects the UnavailableComponents list in SetComponentState.
                SetComponentState(sender, true, "UnavailableComponents");
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                // The log entry holds the message, the line number from the stack frame, the
                // method name, the class name and the exception source, in that order.
                string ExceptionDetails = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, stackFrame.GetFileLineNumber().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "UcComponentsPreferences", ex.Source);
                LogManager.WriteToFile(ExceptionDetails, LOG_TYPE.ERROR);
            }            
        }

        #endregion UnavailableComponentState_Checked

        #region UnavailableComponentState_Unchecked

        /// <summary>
        /// This method is used to uncheck the unavailable component state
        /// </summary>
        /// <param name="sender">This parameter is used to get the event fired object</param>
        /// <param name="e">This parameter is used to get the routed event arguments</param>
        private void UnavailableComponentState_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecking writes false to IsActive for the matching unavailable component.
                SetComponentState(sender, false, "UnavailableComponents");
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string ExceptionDetails = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, stackFrame.GetFileLineNumber().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "UcComponentsPreferences", ex.Source);
                LogManager.WriteToFile(ExceptionDetails, LOG_TYPE.ERROR);
            }
            
        }

        #endregion UnavailableComponentState_Unchecked

        #region RunComponentState_Checked

        /// <summary>
        /// This method is used to check the run component state
        /// </summary>
        /// <param name="sender">This parameter is used to get the event fired object</param>
        /// <param name="e">This parameter is used to get the routed event arguments</param>
        private void RunComponentState_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // This key selects the RunComponentsAtStartUp list in SetComponentState.
                SetComponentState(sender, true, "RunComponents");
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string ExceptionDetails = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, stackFrame.GetFileLineNumber().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "UcComponentsPreferences", ex.Source);
                LogManager.WriteToFile(ExceptionDetails, LOG_TYPE.ERROR);
            }
            
        }

        #endregion RunComponentState_Checked

        #region RunComponentState_Unchecked

        /// <summary>
        /// This method is used to uncheck the run component state
        /// </summary>
        /// <param name="sender">This parameter is used to get the event fired object</param>
        /// <param name="e">This parameter is used to get the routed event arguments</param>
        private void RunComponentState_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecking clears RunAtStartup for the matching component.
                SetComponentState(sender, false, "RunComponents");
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string ExceptionDetails = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, stackFrame.GetFileLineNumber().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "UcComponentsPreferences", ex.Source);
                LogManager.WriteToFile(ExceptionDetails, LOG_TYPE.ERROR);
            }
            
        }

        #endregion RunComponentState_Unchecked

        #region btnApply_Click

        /// <summary>
        /// This method is used to handle the apply event to modify the component status
        /// </summary>
        /// <param name="sender">This parameter is used to get the event fired object</param>
        /// <param name="e">This parameter is used to get the routed event arguments</param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no subscriber the click does nothing. The null check avoids invoking an
                // empty delegate.
                if (OnApply != null)
                {
                    // Exceptions thrown by the host's save handler are caught and logged below and
                    // never reach the caller.
                    OnApply(sender, e);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
                string ExceptionDetails = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, stackFrame.GetFileLineNumber().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "UcComponentsPreferences", ex.Source);
                LogManager.WriteToFile(ExceptionDetails, LOG_TYPE.ERROR);
            }
            
        } 

        #endregion btnApply_Click

        #region SetComponentState

        /// <summary>
        /// This method is used to set the component state
        /// </summary>
        /// <param name="sender">This parameter is used to get the toggle button object</param>
        /// <param name="isChecked">This parameter is used to get the for check or uncheck state</param>
        /// <param name="componentType">This parameter is used to get the component type</param>
        private void SetComponentState(object sender, bool isChecked, string componentType)
        {
            ToggleButton toggleButton = (ToggleButton)sender;
            // Tag must hold a boxed int, or the cast throws and the calling handler logs it. A Tag
            // of zero or less skips the lookup, but the change flag is still set below.
            if (toggleButton.Tag != null && (int)toggleButton.Tag > 0)
            {               
                int componentID = (int)toggleButton.Tag;
                // These keys must match the literals passed by the four toggle handlers exactly.
                // An unknown key updates no item but still sets the change flag.
                if (componentType.Equals("UnavailableComponents"))
                {
                    // SingleOrDefault gives null when no item has this ID, so the property access
                    // throws NullReferenceException. Two items with the same ID throw
                    // InvalidOperationException. Either way the handler logs it and IsChanged
                    // stays unchanged. UnavailableComponents must be assigned before any toggle
                    // fires.
                    UnavailableComponents.Where(x => x.ID == componentID).SingleOrDefault().IsActive = isChecked;
                }
                else if (componentType.Equals("RunComponents"))
                {
                    // This has the same single-match rule as above. It also needs WidgetItem and
                    // clsWidgetExe to be non-null on the matched item.
                    RunComponentsAtStartUp.Where(x => x.ID == componentID).SingleOrDefault().WidgetItem.clsWidgetExe.RunAtStartup = isChecked;
                }
            }
            // This stays true once set, even if the user toggles back to the original state. Only
            // the host resets it through the property.
            IsChanged = true;
        } 

        #endregion SetComponentState
        #region BindInitialData

        /// <summary>
        /// This method is used to bind the initial data
        /// </summary>
        public void BindInitialData()
        {
            ucRunComponentsStartUp.txtHeaderTitle.Text = CultureResources.Resources.Preferences_Components_StartUp_HeaderTitle;
            // GlobalVariables.MainObj must already be set when this control is constructed,
            // because this line dereferences it.
            ucRunComponentsStartUp.txtContentTitle.Text = String.Format(CultureResources.Resources.Preferences_Components_StartUp_ContentTitle, GlobalVariables.MainObj.ProductName);

            ucUnavailableComponents.txtHeaderTitle.Text = CultureResources.Resources.Preferences_Components_UnAvailable_HeaderTitle;
            ucUnavailableComponents.txtContentTitle.Text = CultureResources.Resources.Preferences_Components_UnAvailable_ContentTitle;

            //Handle the events
            ucRunComponentsStartUp.OnComponentStateChecked += new UcComponents.ComponentStateCheckedHandler(RunComponentState_Checked);
            ucRunComponentsStartUp.OnComponentStateUnChecked += new UcComponents.ComponentStateUnCheckedHandler(RunComponentState_Unchecked);
            ucUnavailableComponents.OnComponentStateChecked += new UcComponents.ComponentStateCheckedHandler(UnavailableComponentState_Checked);
            ucUnavailableComponents.OnComponentStateUnChecked += new UcComponents.ComponentStateUnCheckedHandler(UnavailableComponentState_Unchecked);
        }

        #endregion BindInitialData

        #region BindComponentsAtStartUp

        /// <summary>
        /// This method is used to bind the components to components at startup
        /// </summary>
        public void BindComponentsAtStartUp()
        {
            // ItemsSource keeps the list reference given here. Assigning RunComponentsAtStartUp
            // later does not refresh the view until this is called again.
            ucRunComponentsStartUp.lstBxComponents.ItemsSource = RunComponentsAtStartUp;
        }

        #endregion BindComponentsAtStartUp

        #region BindUnavailableComponents

        /// <summary>
        /// This method is used to bind the unavailable components
        /// </summary>
        public void BindUnavailableComponents()
        {
            // Assigning UnavailableComponents later needs another call to this method for the list
            // box to show it.
            ucUnavailableComponents.lstBxComponents.ItemsSource = UnavailableComponents;
        } 

        #endregion BindUnavailableComponents

        #endregion Public Section
    }
}
