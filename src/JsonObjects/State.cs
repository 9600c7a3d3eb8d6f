using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// One state variable of a device service.
    /// </summary>
    public class State : BaseJsonObject
    {
        public string service { get; set; }
        public string variable { get; set; }
        public string value { get; set; }
    }
}
