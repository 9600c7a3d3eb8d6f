using System;
using System.IO;
using System.Net;
using System.Text;
using zaltania.VeraControllerLib.JsonObjects;

namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Event handler to notify when a controller request has been finalized.
    /// </summary>
    /// <param name="sender">The request that was finalized</param>
    public delegate void RequestComplete(PendingRequest sender);

    /// <summary>
    /// One request to the controller or the locator, downloaded in the background.
    /// </summary>
    public class PendingRequest
    {
        private bool _readAsText;

        public event RequestComplete OnComplete;

        /// <summary>
        /// The address to ask; the WAN retry swaps its server.
        /// </summary>
        public Uri RequestUri { get; set; }
        public HAChangeType Command { get; private set; }
        public Unit CallUnit { get; private set; }
        public String TrackingGUID { get; private set; }

        /// <summary>
        /// The reply read as text, also the body of an HTTP error reply.
        /// </summary>
        public String Result { get; private set; }

        /// <summary>
        /// The reply kept as bytes, when it is not read as text.
        /// </summary>
        public byte[] ByteResult { get; private set; }
        public Exception Error { get; private set; }

        public PendingRequest(Uri requestUri, HAChangeType command, Unit callUnit, bool readAsText)
        {
            this.RequestUri = requestUri;
            this.Command = command;
            this.CallUnit = callUnit;
            this.TrackingGUID = Guid.NewGuid().ToString();
            _readAsText = readAsText;
        }

        /// <summary>
        /// Gets RequestUri in the background and raises OnComplete when the reply or the error is in.
        /// </summary>
        public void DownloadAsync()
        {
            WebClient client = new WebClient();
            client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
            client.DownloadDataAsync(RequestUri);
        }

        void client_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            Result = null;
            ByteResult = null;
            Error = e.Error;

            if (e.Error == null)
            {
                if (_readAsText)
                {
                    Result = Encoding.UTF8.GetString(e.Result);
                }
                else
                {
                    ByteResult = e.Result;
                }
            }
            else
            {
                WebException webError = e.Error as WebException;
                if (webError != null && webError.Response != null)
                {
                    using (StreamReader reader = new StreamReader(webError.Response.GetResponseStream()))
                    {
                        Result = reader.ReadToEnd();
                    }
                }
            }

            RequestComplete handler = OnComplete;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
