/*
 * Sends one SSDP M-SEARCH over UDP multicast and reports each "HTTP/1.1 200 OK" reply through
 * SSDPResponse. FindAsync opens a new socket, starts a one-shot timer for the search window and
 * sends the request. The send's completion reuses the same SocketAsyncEventArgs to receive replies
 * in a loop until the socket is closed or an operation fails. When the timer fires, it raises
 * SSDPFindComplete and then closes the socket. Socket swaps happen under _objLock, and starting a
 * search ends any open one.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections.Concurrent;
using System.Threading;

namespace zaltania.VeraControllerLib.UPnP
{
    public class SSDPFinder : IDisposable
    {
        private const string MULTICAST_IP = "239.255.255.250";
        private const int MULTICAST_PORT = 1900;
        private const int UNICAST_PORT = 1901;
        private const int MAX_RESULT_SIZE = 8000;
        private const string SSDP_FIND = "M-SEARCH * HTTP/1.1\r\nHOST: {0}:{1}\r\nMAN: \"ssdp:discover\"\r\nMX: {2}\r\nST: {3}\r\n\r\n";

        /// <summary>
        /// SSDPResponse is raised once per accepted reply, on a thread-pool thread;
        /// SSDPFindComplete is raised once, when the search window ends.
        /// </summary>
        public EventHandler<SSDPResponseEventArgs> SSDPResponse;
        public EventHandler SSDPFindComplete;

        private bool _disposed;
        private Socket _socket;
        private Timer _completeTimer;
        private object _objLock = new object();

        public SSDPFinder()
        {

        }

        public void FindAsync(string whatToFind, int seconds)
        {
            // The value is both the MX header and the search window, so FindAsync(st, 3) sends
            // "MX: 3" and stops listening after 3 seconds.
            if (seconds < 1 || seconds > 10)
            {
                throw new ArgumentOutOfRangeException();
            }

            lock (_objLock)
            {
                // A search that is still open ends here, so its timer can't close the new socket.
                if (_completeTimer != null)
                {
                    _completeTimer.Dispose();
                }
                // StopSearching takes _objLock again, which is allowed because the lock is
                // reentrant on the same thread.
                StopSearching();

                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                string findData = string.Format(SSDP_FIND, MULTICAST_IP, MULTICAST_PORT, seconds, whatToFind);

                byte[] sendData = Encoding.UTF8.GetBytes(findData);
                _socket.SendBufferSize = sendData.Length;

                SocketAsyncEventArgs sendEvent = new SocketAsyncEventArgs();
                sendEvent.RemoteEndPoint = new IPEndPoint(IPAddress.Parse(MULTICAST_IP), MULTICAST_PORT);
                sendEvent.SetBuffer(sendData, 0, sendData.Length);
                sendEvent.Completed += sendEvent_Completed;

                TimerCallback completeCallback = delegate(object state)
                {
                    try
                    {
                        // Copying the handler first keeps a concurrent unsubscribe from nulling it
                        // between the check and the call.
                        EventHandler handler = SSDPFindComplete;
                        if (handler != null)
                        {
                            handler(this, EventArgs.Empty);
                        }
                        // Closing only after listeners are told ends the pending receive, which
                        // stops the loop.
                        this.StopSearching();
                    }
                    catch (Exception)
                    { }
                };

                // A period of one negative tick is not positive, so the timer fires only once.
                _completeTimer = new Timer(completeCallback, null, TimeSpan.FromSeconds(seconds), new TimeSpan(-1));

                // A send that completes at once raises no Completed event.
                if (!_socket.SendToAsync(sendEvent))
                {
                    sendEvent_Completed(_socket, sendEvent);
                }
            }
        }

        public void StopSearching()
        {
            lock (_objLock)
            {
                if (_socket != null)
                {
                    _socket.Close();
                }

                // Clearing the field makes repeated calls harmless.
                _socket = null;
            }
        }

        void sendEvent_Completed(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                // A failed operation, such as a receive cut off by closing, posts no new receive,
                // so the loop ends silently.
                if (e.SocketError == SocketError.Success)
                {
                    // Rearm for listening
                    if (e.LastOperation == SocketAsyncOperation.SendTo)
                    {
                        // After the send, the same args are retargeted to receiving; ReceiveFrom
                        // overwrites RemoteEndPoint with each replier's address.
                        e.RemoteEndPoint = new IPEndPoint(IPAddress.Any, UNICAST_PORT);
                        _socket.ReceiveBufferSize = MAX_RESULT_SIZE;
                        byte[] buffer = new byte[MAX_RESULT_SIZE];
                        e.SetBuffer(buffer, 0, MAX_RESULT_SIZE);
                    }
                    else if (e.LastOperation == SocketAsyncOperation.ReceiveFrom)
                    {
                        string result = Encoding.UTF8.GetString(e.Buffer, 0, e.BytesTransferred);
                        if (result.StartsWith("HTTP/1.1 200 OK"))
                        {
                            // Raising on the thread pool keeps a slow listener from delaying the
                            // next receive.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(this.OnSSDPReceived), new SSDPResponseEventArgs(result, e.RemoteEndPoint));
                        }
                    }

                    // A receive that completes at once raises no event, so the handler is called
                    // directly to process it and post the next one.
                    if (!_socket.ReceiveFromAsync(e))
                    {
                        sendEvent_Completed(sender, e);
                    }
                }
            }
            catch (Exception)
            { }
        }

        private void OnSSDPReceived(object objResult)
        {
            EventHandler<SSDPResponseEventArgs> handler = SSDPResponse;
            if (handler != null)
            {
                handler(this, objResult as SSDPResponseEventArgs);
            }
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the first call with disposing true closes the socket; a call with false
                // does nothing.
                if (!_disposed)
                {
                    lock (_objLock)
                    {
                        if (_socket != null)
                        {
                            _socket.Close();
                        }
                    }

                    _disposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
