using System;
using System.Net;

namespace zaltania.VeraControllerLib.UPnP
{
    /// <summary>
    /// One reply to an SSDP search and the address it came from.
    /// </summary>
    public class SSDPResponseEventArgs : EventArgs
    {
        public string Response { get; private set; }
        public EndPoint RemoteDevice { get; private set; }

        public SSDPResponseEventArgs(string response, EndPoint remoteDevice)
        {
            this.Response = response;
            this.RemoteDevice = remoteDevice;
        }
    }
}
