using System;

namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// A request to the controller for current status
    /// </summary>
    public class StatusRequest
    {
        /// <summary>
        /// The time when the controller last finished loading.
        /// </summary>
        public Int32 LoadTime { get; set; }

        /// <summary>
        /// The version of the data provided by the controller.
        /// </summary>
        public Int32 DataVersion { get; set; }
    }
}
