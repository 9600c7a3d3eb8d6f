using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// The state variable a UI control shows.
    /// </summary>
    public class VeraUIDeviceDisplay : BaseJsonObject
    {
        public string Service { get; set; }
        public string Variable { get; set; }
    }
}
