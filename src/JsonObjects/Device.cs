using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// A device of the controller with its state variables.
    /// </summary>
    public class Device : NameJsonObject
    {
        public List<State> states { get; set; }
        public int status { get; set; }

        /// <summary>
        /// Matches StaticData.device_type.
        /// </summary>
        public string device_type { get; set; }
        public HADeviceCategory category_num { get; set; }

        /// <summary>
        /// Read with the subcategory enum of the category.
        /// </summary>
        public int subcategory_num { get; set; }

        public Device()
            : base()
        {
            // Starts empty so a status merge can add states without a null check.
            this.states = new List<State>();
        }
    }
}
