/*
 * One command parameter whose name, ID and value are all kept as strings, with no parsing here.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class VeraUICommandParameter:BaseJsonObject
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string Value { get; set; }
    }
}
