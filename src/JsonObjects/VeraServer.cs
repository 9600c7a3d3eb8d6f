/*
 * Describes one server by its host name, with a flag saying whether it is the primary server.
 */
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class VeraServer : BaseJsonObject
    {
        public string hostName { get; set; }
        public bool primary { get; set; }
    }
}
