namespace dranoDex.Preferences.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;
    using calnoTo.Utility;
    using System.Reflection;


    #region Public UI elements

    /// <summary>
    /// Interaction logic for UcComponents.xaml
    /// </summary>
    public partial class UcComponents : UserControl
    {
        #region Member Variables

        /// <summary>
        /// Delegate  handler for Component Checked  Events.
        /// </summary>
        public delegate void ComponentStateCheckedHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// Delegate  handler for Component UnChecked Events.
        /// </summary>
        public delegate void ComponentStateUnCheckedHandler(object sender, RoutedEventArgs e);

        #endregion Member Variables

        #region Event Handlers

        /// <summary>
        /// Event  handler for Event <see cref="ComponentStateCheckedHandler"/>
        /// </summary>
        public event ComponentStateCheckedHandler OnComponentStateChecked;

        /// <summary>
        /// Event  handler for Event <see cref="ComponentStateUnCheckedHandler"/>
        /// </summary>
        public event ComponentStateUnCheckedHandler OnComponentStateUnChecked;

        #endregion Event Handlers

        #region Constructor

        /// <summary>
        /// Constructor initialized with default.
        /// </summary>        
        public UcComponents()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Control Events

        /// <summary>
        /// Raises the component state checkbox event to under lying windows class
        /// </summary>
        /// <param name="sender">The sender toggle button which has checked</param>
        /// <param name="e">RoutedEvent Args</param>
        private void tbComponentState_Checked(object sender, RoutedEventArgs e)
        {
            // Each toggle button created by the list template routes here, and sender is that
            // button, so its content tells subscribers which component changed.
            try
            {
                // Without a subscriber, switching the toggle changes only the button's own state.
                if (OnComponentStateChecked != null)
                {
                    OnComponentStateChecked(sender, e);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from subscribers are logged and swallowed, so the toggle stays in its
                // new state even when handling it failed.
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "UcComponents";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }            
        }

        /// <summary>
        /// Raises the component state unchecked to under lying windows class
        /// </summary>
        /// <param name="sender">The sender toggle button which has unchecked</param>
        /// <param name="e">RoutedEvent Args</param>
        private void tbComponentState_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the checked path; subscribers receive the same toggle button as sender.
            try
            {
                if (OnComponentStateUnChecked != null)
                {
                    OnComponentStateUnChecked(sender, e);
                }
            }
            catch (Exception ex)
            {
                // Frame 1 is the caller of the handler, so the line number logged refers to the
                // calling code rather than to this method.
                StackFrame stackFram = new StackFrame(1, true);
                string strErrorText;
                const string strClasssName = "UcComponents";
                int iLine = stackFram.GetFileLineNumber();
                string strFunctionName = MethodBase.GetCurrentMethod().Name;
                strErrorText = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, iLine, strFunctionName, strClasssName, ex.Source);
                LogManager.WriteToFile(strErrorText, LOG_TYPE.ERROR);
            }            
        }

        #endregion Control Events

    }

    #endregion Public UI elements
}
