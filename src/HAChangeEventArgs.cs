using System;
using zaltania.VeraControllerLib.JsonObjects;

namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Tells what changed after a request to the controller completed.
    /// </summary>
    public class HAChangeEventArgs : EventArgs
    {
        public HAChangeType ChangeType { get; private set; }

        /// <summary>
        /// The id returned by the call that made the request.
        /// </summary>
        public String TrackingGUID { get; private set; }

        /// <summary>
        /// The device whose status changed, for DeviceStatus.
        /// </summary>
        public Device Device { get; private set; }

        /// <summary>
        /// The controller's reply, for Action.
        /// </summary>
        public String Result { get; private set; }

        public HAChangeEventArgs(HAChangeType changeType, String trackingGUID)
        {
            this.ChangeType = changeType;
            this.TrackingGUID = trackingGUID;
        }

        public HAChangeEventArgs(HAChangeType changeType, String trackingGUID, Device device)
            : this(changeType, trackingGUID)
        {
            this.Device = device;
        }

        public HAChangeEventArgs(HAChangeType changeType, String trackingGUID, String result)
            : this(changeType, trackingGUID)
        {
            this.Result = result;
        }
    }
}
