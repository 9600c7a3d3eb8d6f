using System.Collections.Generic;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Reply of lu_status2: the devices with their current states.
    /// </summary>
    public class VeraStatus : StatusRequest
    {
        public List<Device> devices { get; set; }

        public VeraStatus()
            : base()
        {
            this.devices = new List<Device>();
        }
    }
}
