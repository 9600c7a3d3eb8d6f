using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// One tab of a device's UI with its controls and scene groups.
    /// </summary>
    public class VeraUITab : BaseJsonObject
    {
        public List<VeraUIControl> Control { get; set; }
        public List<VeraUISceneGroup> SceneGroup { get; set; }
    }
}
