using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Reply of user_data2: the devices of the controller and the static data of their types.
    /// </summary>
    public class VeraDevice : BaseJsonObject
    {
        public int LoadTime { get; set; }
        public List<Device> devices { get; set; }
        public List<StaticData> static_data { get; set; }

        public VeraDevice()
            : base()
        {
            this.devices = new List<Device>();
            this.static_data = new List<StaticData>();
        }
    }
}
