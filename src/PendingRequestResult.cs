/*
 * Holds the outcome of a request: each constructor fills one kind of result (raw bytes, located
 * units, text, a flag with an optional list, or device data) and leaves the others at their
 * defaults. Command is the only property settable from outside.
 */
using System;
using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects;

namespace zaltania.VeraControllerLib
{
    public class PendingRequestResult : IDisposable
    {
        public VeraDevice veraDevice { get; private set; }
        public Locator FoundUnits { get; private set; }
        public string Command { get; set; }
        public bool BoolResult { get; private set; }
        public List<string> StringList { get; private set; }
        public byte[] Buffer { get; private set; }
        public string StringResult { get; private set; }

        public PendingRequestResult(byte[] result)
        {
            this.Buffer = result;
        }

        public PendingRequestResult(Locator result)
        {
            this.FoundUnits = result;
        }

        public PendingRequestResult(String result)
        {
            this.StringResult = result;
        }

        /// <summary>
        /// A flag alone leaves StringList null, while a list alone implies a BoolResult of true.
        /// </summary>
        public PendingRequestResult(bool result) : this(result, null)
        {
        }

        public PendingRequestResult(List<string> stringList) : this(true, stringList)
        {
        }


        public PendingRequestResult(bool result, List<string> stringList)
        {
            this.BoolResult = result;
            this.StringList = stringList;
        }

        public PendingRequestResult(VeraDevice veraDevice)
        {
            this.veraDevice = veraDevice;
        }      


        private bool _disposed = false;
        /// <summary>
        /// No members need releasing, so both Dispose overloads do nothing beyond returning.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_disposed)
                    return;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
