/*
 * Declares the categories a device can fall under; some categories have their own subcategory
 * enums in separate files.
 */
namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Category of device. Useful for assigning to specific UI experiences.
    /// </summary>
    public enum HADeviceCategory
    {
        /// <summary>
        /// UNKNOWN comes first, so its value is 0, which is also the default of an unset field of
        /// this type.
        /// </summary>
        UNKNOWN,
        INTERFACE,
        DIMMABLE_LIGHT,
        SWITCH,
        SECURITY_SENSOR,
        HVAC,
        CAMERA,
        DOOR_LOCK,
        WINDOW_COV,
        REMOTE_CONTROL,
        IR_TX,
        GENERIC_IO,
        GENERIC_SENSOR,
        SERIAL_PORT,
        SCENE_CONTROLLER,
        AV,
        HUMIDITY,
        TEMPERATURE,
        LIGHT_SENSOR,
        ZWAVE_INT,
        INSTEON_INT,
        POWER_METER,
        ALARM_PANEL,
        ALARM_PARTITION,
    };
}
