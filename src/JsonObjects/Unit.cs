using System;
using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// One controller as the locator sends it, with the data loaded from it.
    /// </summary>
    public class Unit : BaseJsonObject
    {
        public string serialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string ipAddress { get; set; }
        public string active_server { get; set; }
        public List<VeraServer> forward_servers { get; set; }

        /// <summary>
        /// User and password for access over the WAN, set by the caller.
        /// </summary>
        public string CurrentUser { get; set; }
        public string CurrentPassword { get; set; }

        /// <summary>
        /// Devices loaded from the controller; LoadTime is 0 until they are loaded.
        /// </summary>
        public VeraDevice Device { get; set; }

        /// <summary>
        /// LoadTime and DataVersion of the last status received.
        /// </summary>
        public StatusRequest CurrentStatus { get; set; }

        public Unit()
        {
            this.Device = new VeraDevice();
            this.CurrentStatus = new StatusRequest();
        }

        /// <summary>
        /// Moves active_server to the next forward server; on the last one it stays.
        /// </summary>
        public void GetNextServer()
        {
            if (forward_servers != null && forward_servers.Count > 0)
            {
                int index = forward_servers.FindIndex(s => String.Compare(s.hostName, active_server, StringComparison.InvariantCultureIgnoreCase) == 0);
                if (index + 1 < forward_servers.Count)
                {
                    active_server = forward_servers[index + 1].hostName;
                }
            }
            else if (String.Compare(active_server, HomeAutomation.WAN_PRIMARY_SERVER, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                active_server = HomeAutomation.WAN_SECONDARY_SERVER;
            }
        }
    }
}
