namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Infrared controller device types.
    /// </summary>
    public enum HADeviceIRSubcategory
    {
        /// <summary>
        /// NONE is 0 and is the default when no infrared subtype applies.
        /// </summary>
        NONE,
        IRT,
        USBUIRT,
    };
}
