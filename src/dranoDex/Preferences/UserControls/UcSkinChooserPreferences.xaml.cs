/*
 * Lets the user pick the application skin on the preferences screen. The constructor loads a
 * preview image, using a separate file when the culture name is "es". It also fills the header and
 * option texts, inserting the product name from GlobalVariables.MainObj. The list selection and
 * ActiveSkinType mirror each other: BindData moves the list to match a stored skin type, and a
 * selection change writes the matching SkinType value back. The Apply button only raises OnApply
 * for its subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using calnoTo.Interface;
using System.Windows.Threading;
using System.Dynamic;
using System.Reflection;
using calnoTo.Utility;
using System.Diagnostics;


namespace dranoDex.Preferences.UserControls
{
    /// <summary>
    /// Interaction logic for UcSkinChooserPreferences.xaml
    /// </summary>
    public partial class UcSkinChooserPreferences : UserControl, ISkinChooserPreferences
    {
        /// <summary>
        /// Raised when the Apply button is clicked, with the button's sender and routed arguments
        /// passed through.
        /// </summary>
        public delegate void ApplyHandler(object sender, RoutedEventArgs e);
        public event ApplyHandler OnApply;

        //Variables related to Skin preference

        private Boolean isChanged;
        /// <summary>
        /// Holds a SkinType value cast to int; list index 0 corresponds to SkinType.AllTimeTop and
        /// index 1 to SkinType.Default.
        /// </summary>
        private int activeSkinType;

        #region Properties

        //Properties realted to skin preference
        public Boolean IsChanged
        {
            get { return isChanged; }
            set { isChanged = value; }
        }


        public int ActiveSkinType
        {
            get { return activeSkinType; }
            set { activeSkinType = value; }
        }

        #endregion

        /// <summary>
        /// Reads GlobalVariables.MainObj.ProductName for several strings, so MainObj must already
        /// be set when this control is constructed.
        /// </summary>
        public UcSkinChooserPreferences()
        {
            InitializeComponent();

            // This is an exact comparison with "es": a regional name such as "es-ES" does not
            // match and gets the other image.
            if (CultureResources.Resources.Culture.Name.Equals("es"))
            {
                ImgModernUI.Source = new BitmapImage(new Uri(@"/Images/sd_sg_modern.png", UriKind.Relative));
            }
            else
            {
                ImgModernUI.Source = new BitmapImage(new Uri(@"/Images/sd_modern.png", UriKind.Relative));
            }

            // The resource strings are used as format patterns, each taking the product name as
            // its single argument.
            txtHeaderTitle.Text = String.Format(CultureResources.Resources.Preferences_Skin_HeaderTitle, GlobalVariables.MainObj.ProductName);
            txtContentTitle.Text = String.Format(CultureResources.Resources.Preferences_Skin_ContentTitle, GlobalVariables.MainObj.ProductName);

            tbModernHeader.Text = CultureResources.Resources.Preferences_Skin_Type_ModernHeader;
            tbModernContent.Text = String.Format(CultureResources.Resources.Preferences_Skin_Type_ModernContent, GlobalVariables.MainObj.ProductName);

            tbDockHeader.Text = CultureResources.Resources.Preferences_Skin_Type_DockHeader;
            tbDockContent.Text = String.Format(CultureResources.Resources.Preferences_Skin_Type_DockContent, GlobalVariables.MainObj.ProductName);
        }
        
        #region Skin Preferences

        private void lstBxSkinChooser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Any index other than 0 or 1, including -1 when the selection is cleared, leaves
                // ActiveSkinType as it was.
                if (lstBxSkinChooser.SelectedIndex == 0)
                {
                    ActiveSkinType = (int)SkinType.AllTimeTop;
                }
                else if (lstBxSkinChooser.SelectedIndex == 1)
                {
                    ActiveSkinType = (int)SkinType.Default;
                }
            }
            catch (Exception ex)
            {
                // Logs the same fields as the other handlers: message, caller-frame line number,
                // method name, fixed file name and exception source.
                StackFrame sf = new StackFrame(1, true);
                string logMessage;
                string filename = "UcSkinChooserPreferences";
                int lineNumber = sf.GetFileLineNumber();
                string methodName = MethodBase.GetCurrentMethod().Name;

                logMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNumber.ToString(), methodName, filename, ex.Source);
                LogManager.WriteToFile(logMessage, LOG_TYPE.ERROR);

            }
        }
        #endregion

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Skipped when no handler is attached; an exception thrown by a handler is logged
                // below instead of propagating to the button.
                if (OnApply != null)
                {
                    this.OnApply(sender, e);
                }
            }
            catch (Exception ex)
            {
                StackFrame sf = new StackFrame(1, true);
                string logMessage;
                string filename = "UcSkinChooserPreferences";
                int lineNumber = sf.GetFileLineNumber();
                string methodName = MethodBase.GetCurrentMethod().Name;

                logMessage = String.Format("{0}\r\n {1}   {2}   {3}\r\n{4}", ex.Message, lineNumber.ToString(), methodName, filename, ex.Source);
                LogManager.WriteToFile(logMessage, LOG_TYPE.ERROR);

            }
        }

        /// <summary>
        /// Call after setting ActiveSkinType to show it in the list. If the selection handler runs
        /// as a result, it maps the index back to the same SkinType, so the value stays the same. A
        /// value matching neither skin type leaves the current selection unchanged.
        /// </summary>
        public void BindData()
        {
            if (ActiveSkinType == (int)SkinType.Default)
            {
                lstBxSkinChooser.SelectedIndex = 1;
            }
            else if (ActiveSkinType == (int)SkinType.AllTimeTop)
            {
                lstBxSkinChooser.SelectedIndex = 0;
            }


        }

    }
}
