#region Include Namespaces
using System.Windows;
using System.Windows.Controls;
#endregion

namespace dranoDex.Preferences
{
    /// <summary>
    /// Bind PasswordBox Custom Control
    /// </summary>
    public class BoundPasswordBox
    {

        #region Custom Dependancy Properties
        /// <summary>
        /// The value is held in clear text on the PasswordBox as an ordinary dependency property.
        /// Bindings and anything that can read the element see it unmasked.
        /// </summary>
        public static readonly DependencyProperty BoundPassword =
                    DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(BoundPasswordBox), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));

        /// <summary>
        /// Opts a PasswordBox in to the two-way sync. While this stays false, changes to
        /// BoundPassword are ignored.
        /// </summary>
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached("BindPassword",
            typeof(bool), typeof(BoundPasswordBox), new PropertyMetadata(false, OnBindPasswordChanged));

        /// <summary>
        /// Private re-entrancy flag stored per PasswordBox, so several bound boxes do not interfere
        /// with each other.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
                   DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(BoundPasswordBox), new PropertyMetadata(false));
        #endregion

        #region Event Handlers
        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast lets the property sit on any element. Non-PasswordBox targets fall
            // through to the early return.
            PasswordBox box = d as PasswordBox;

            // only handle this event when the property is attached to a PasswordBox  
            // and when the BindPassword attached property has been set to true
            if (box == null || !GetBindPassword(d))
            {
                // BoundPassword set while BindPassword is still false is dropped and never pushed
                // into the box later. BindPassword must be true before the first value arrives, so
                // set it first in markup.
                return;
            }

            // avoid recursive updating by ignoring the box's changed event
            box.PasswordChanged -= HandlePasswordChanged;

            // A binding that supplies null makes newPassword null here. PasswordBox treats a null
            // Password as empty.
            string newPassword = (string)e.NewValue;

            // True only while HandlePasswordChanged is pushing the box's own text outward. Writing
            // it back then would reset Password to the same text and move the caret to the end
            // while the user types.
            if (!GetUpdatingPassword(box))
            {
                // Runs with the handler detached, so this assignment's PasswordChanged event does
                // not write the value straight back into BoundPassword.
                box.Password = newPassword;
            }

            // now that we're done, enable the box's changed event again  
            box.PasswordChanged += HandlePasswordChanged;
        }

        /// <summary>
        /// Keeps exactly one PasswordChanged subscription per box, whatever sequence of true and
        /// false values arrives.
        /// </summary>
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // when the BindPassword attached property is set on a PasswordBox,  
            // start listening to its PasswordChanged event  

            PasswordBox box = dp as PasswordBox;

            // Set on anything other than a PasswordBox, the flag is stored but has no effect.
            if (box == null)
            {
                return;
            }

            // Unhooking on the old value before hooking on the new one means setting true twice
            // leaves a single handler, not two.
            bool wasBound = (bool)(e.OldValue);
            bool needToBind = (bool)(e.NewValue);

            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        /// <summary>
        /// Only attached to PasswordBox instances, so the cast below is expected to succeed.
        /// </summary>
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            // when the PasswordChanged event fires,  
            // we need to push the value back into the attached property
            // making sure we don't get caught in an event loop  

            PasswordBox box = sender as PasswordBox;

            // set a flag to indicate that we're updating the password  
            SetUpdatingPassword(box, true);

            // push the new password into the BoundPassword property  
            SetBoundPassword(box, box.Password);

            // Cleared after the write, so later changes coming from the binding are applied to the
            // box again.
            SetUpdatingPassword(box, false);
        }
        #endregion

        #region Attach setters & getters

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
        #endregion
    }

}
