namespace calnoTo.Class
{
    /// <summary>
    /// Values 0 and 1 correspond to the predefine and userdefine widget type strings.
    /// </summary>
    public enum DockItemType
    {
        predefine = 0,
        userdefine = 1,
        separator = 2,
        executable = 3,
        preference  =4,
        webbuddy = 5
    }

    public enum ToolbarPosition
    {
        /// <summary>
        /// Numbering starts at 1, so a default of zero is not a valid position.
        /// </summary>
        Top=1,
        Bottom=2,
        Left=3,
        Right=4
    }

    public enum IconQuality
    { 
        High=1,
        Low=2
    }
    
    public enum AutomaticUpdateCheck
    { daily,
      monthly,
      atstartup
    }

    public enum MessageFlashCheck
    {
        msg_daily,
        msg_monthly,
        msg_atstartup
    }
    public enum enum_Update
    {
        /// <summary>
        /// Numeric values may be persisted, so keep them fixed.
        /// </summary>
        UPDATE_NONE=0,   // when update, none update  
        UPDATE_REMOVE=1, // when update, widget removed
        UPDATE_MODIFIED=2,  // update, predefine & user configuration changed -- need UI update     
        UPDATE_NEW=3     // update, new widget comes
    }
}
