using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// The action a scene group runs on a device and the state it shows.
    /// </summary>
    public class VeraUISceneGroupCommand : BaseJsonObject
    {
        public string serviceId { get; set; }
        public string action { get; set; }
        public VeraUISceneGroupCommandArgument arguments { get; set; }
        public VeraUISceneGroupCommandDisplay display { get; set; }
    }
}
