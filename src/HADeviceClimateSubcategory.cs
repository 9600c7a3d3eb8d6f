namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Device types within the HVAC category.
    /// </summary>
    public enum HADeviceClimateSubcategory
    {
        /// <summary>
        /// NONE is 0, the default for a device that is not in the HVAC category.
        /// </summary>
        NONE,
        HVAC,
        HEATER
    };
}
