/*
 * Places a scene group using the inherited id plus top, left, x and y values.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class VeraUISceneGroup : IdJsonObject
    {
        /// <summary>
        /// These coordinates are kept as text, not numbers.
        /// </summary>
        public string top { get; set; }
        public string left { get; set; }
        public string x { get; set; }
        public string y { get; set; }
    }
}
