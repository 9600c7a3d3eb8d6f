/*
 * Holds one action request: a device number, service and action names, and a list of arguments.
 */
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class HAAction : BaseJsonObject
    {
        public int device { get; set; }
        public string service { get; set; }
        public string action { get; set; }
        public List<HAActionArgument> arguments { get; set; }

        public HAAction()
            : base()
        {
            // The list starts empty, so arguments can be added without a null check.
            this.arguments = new List<HAActionArgument>();
        }
    }
}
