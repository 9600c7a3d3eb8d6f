using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Represents an action or scene command performed on a device.
    /// </summary>
    public class VeraUISceneGroupCommandDisplay : BaseJsonObject
    {
        /// <summary>
        /// UPnP service to perform an action on or check a status value.
        /// </summary>
        public string service { get; set; }

        /// <summary>
        /// Name of the state variable that the action sets or that the scene condition reads.
        /// </summary>
        public string variable { get; set; }

        /// <summary>
        /// Value to set on the service for a scene action or a value to compare for scene condition status.
        /// </summary>
        public string value { get; set; }
    }
}
