/*
 * Describes a UI control by its group number, type, position and style, with nested label, display
 * and command objects.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class VeraUIControl : BaseJsonObject
    {
        public int ControlGroup { get; set; }
        public string ControlType { get; set; }
        /// <summary>
        /// Position values are strings, so any numeric use needs parsing by the caller.
        /// </summary>
        public string top { get; set; }
        public string left { get; set; }
        public VeraUILabel Label { get; set; }
        public VeraUIDeviceDisplay Display { get; set; }
        public VeraUICommand Command { get; set; }
        public string ID { get; set; }
        public string Style { get; set; }
    }
}
