/*
 * Carries the new target value for a scene group command, stored as a string.
 */
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class VeraUISceneGroupCommandArgument : BaseJsonObject
    {
        public string newTargetValue { get; set; }
    }
}
