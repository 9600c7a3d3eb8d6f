namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// The state variable shown as the device's status; adds nothing to VeraUIDeviceDisplay.
    /// </summary>
    public class DeviceDisplayStatus : VeraUIDeviceDisplay
    {
    }
}
