/*
 * A trigger argument that pairs the inherited id with one string value.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class TriggerArgument : IdJsonObject
    {
        public string value { get; set; }

    }
}
