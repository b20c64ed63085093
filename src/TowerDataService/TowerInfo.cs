namespace TowerDataService
{
    /// <summary>
    /// Different choices for email validation
    /// </summary>
    public enum ValidateEmail : int
    {
        /// <summary>
        /// Zero means no validation, so a default value turns the check off.
        /// </summary>
        None = 0,
        Email = 1,
        Email_Domain_Only = 2
    }

    /// <summary>
    /// Different choices for phone validation
    /// </summary>
    public enum ValidatePhone : int
    {
        /// <summary>
        /// Zero is the default, so an unset value disables phone validation.
        /// </summary>
        None = 0,
        Phone = 1,
    }

    /// <summary>
    /// Different choices for postal validation
    /// </summary>
    public enum ValidatePostal : int
    {
        /// <summary>
        /// Zero is the default, so an unset value disables postal validation.
        /// </summary>
        None = 0,
        Postal = 1
    }
}
