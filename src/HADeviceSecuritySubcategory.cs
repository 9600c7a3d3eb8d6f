namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Security sensor type nested under SECURITY_SENSOR category.
    /// </summary>
    public enum HADeviceSecuritySubcategory
    {
        /// <summary>
        /// NONE is 0 and is the default for devices outside SECURITY_SENSOR.
        /// </summary>
        NONE,
        DOOR,
        LEAK,
        MOTION,
        SMOKE
    };
}
