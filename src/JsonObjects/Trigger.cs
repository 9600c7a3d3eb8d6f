/*
 * Holds a trigger with enabled, template, device and last-run integers plus its list of arguments.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class Trigger : NameJsonObject
    {
        public int enabled { get; set; }
        public int template { get; set; }
        public int device { get; set; }
        public int last_run { get; set; }
        public List<TriggerArgument> arguments { get; set; }

        public Trigger()
            : base()
        {
            // The list starts empty, so callers can add arguments without creating it first.
            this.arguments = new List<TriggerArgument>();
        }
    }
}
