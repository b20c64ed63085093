/*
 * Declares the contracts for the general, appearance, components, skin chooser and activation
 * preferences, plus the status values of dock items.
 */
using System.Collections.Generic;

namespace calnoTo.Interface
{
    public interface IPreferences
    {
        int OnInitialize();
        bool SavePreferenceData();
    }

    public interface IGeneralPreference
    {
        bool AutomaticUpdate { get; set; }
        Class.AutomaticUpdateCheck AutomaticUpdateCheck { get; set; }
        IList<Class.DisplayableWidgetItem> DisplayableWidgetItems { get; set; }
        bool StartAtStartUp { get; set; }

        bool AutomaticMsgFlash { get; set; }
    }

    public interface IAppearancePreference
    {
        string ActiveTabletSkin { get; set; }
        IList<string> ActiveTabletSkinList { get; set; }
    }

    public interface IComponentsPreference
    {
        IList<Class.DisplayableWidgetItem> RunComponentsAtStartUp { get; set; }
        IList<Class.DisplayableWidgetItem> UnavailableComponents { get; set; }
    }

    public interface ISkinChooserPreferences
    {
        /// <summary>
        /// The view is held as a plain int. Casting 1 or 3 to SkinType gives a named view; any
        /// other value, such as the TABLETVIEW value 2, gives an unnamed SkinType.
        /// </summary>
        int ActiveSkinType { get; set; }
    }
    
    /// <summary>
    /// The views the skin chooser offers, with the values of GlobalConstants.DOCKVIEW and
    /// MODERNVIEW that the user settings store.
    /// </summary>
    public enum SkinType
    {
        Default = 1,
        AllTimeTop = 3
    }

    public interface IActivationPreference
    {
        bool IsActivated { get; set; }
        string AccessCode { get; set; }
        string Saluation { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string EmailAddress { get; set; }
        string PhoneNumber { get; set; }
    }

    /// <summary>
    /// Follows the same order as the WIDGESTATUS_ strings in GlobalConstants: active, inactive,
    /// removed, no-remove.
    /// </summary>
    public enum DockItemStatus
    {
        STATUSACTIVE = 0,
        STATUSINACTIVE = 1,
        STATUSREMOVE = 2,
        STATUSNOREMOVE = 3
    }


}
