using System;
using zaltania.VeraControllerLib.JsonObjects;

namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// A status update to run on a timer or thread pool thread, after an optional delay.
    /// </summary>
    public class UpdateStatusRequest
    {
        public Unit CallUnit { get; private set; }
        public Boolean ForceRefresh { get; private set; }
        public Int32 DelayCallMilliseconds { get; private set; }

        public UpdateStatusRequest(Unit callUnit, Boolean forceRefresh, Int32 delayCallMilliseconds)
        {
            this.CallUnit = callUnit;
            this.ForceRefresh = forceRefresh;
            this.DelayCallMilliseconds = delayCallMilliseconds;
        }
    }
}
