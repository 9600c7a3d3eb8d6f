using System;

namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// The error a request to the controller ended in.
    /// </summary>
    public class HAResponseErrorArgs : EventArgs
    {
        public Exception Error { get; private set; }

        public HAResponseErrorArgs(Exception error)
        {
            this.Error = error;
        }
    }
}
