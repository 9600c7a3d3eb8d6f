/*
 * Acts as a single process-wide client for a home controller unit, reaching it over HTTP either
 * directly on the LAN or through a remote forwarding server. Construction starts an SSDP search on
 * a pool thread to learn whether the chosen unit answers locally, and MakeRequest waits up to five
 * seconds for that result. BuildRequest turns a request id into a URL, MakeRequest tracks it in a
 * pending list, and request_OnComplete retries WAN failures on the next server, deserializes the
 * JSON by request type and raises events. A locate reply selects the first unit and chains a
 * user-data load, which chains a status load and starts a repeating per-unit status timer. Running
 * an action queues a status refresh two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net;

using Newtonsoft.Json;

using zaltania.VeraControllerLib.JsonObjects;
using zaltania.VeraControllerLib.UPnP;

namespace zaltania.VeraControllerLib
{
    public class HomeAutomation : IDisposable
    {
        #region WAN support

        public const string WAN_PRIMARY_SERVER = "fwd2.mios.com";
        public const string WAN_SECONDARY_SERVER = "fwd1.mios.com";
        private const string LOCATOR_URL = "http://sta1.mios.com/locator_json.php";
        /// <summary>
        /// Host part of a WAN request: {3} is the unit's active server, followed by user, password
        /// and serial number as path segments. BuildRequest puts it where the LAN IP address would
        /// otherwise go.
        /// </summary>
        private const string WAN_ACCESS_URL = "{3}/{0}/{1}/{2}";

        #endregion

        /// <summary>
        /// {0} is the host and path, {1} the icon file and {2} either "s" for https or empty. The
        /// icon formatters pass the literal "{0}" as {1}, so their result is itself a format string
        /// that still expects an icon file name.
        /// </summary>
        private const string BASE_ICON_URL = "http{2}://{0}/skins/default/{1}";
        /// <summary>
        /// {0} host, {1} request id, {2} "s" or empty, {3} the LAN port suffix or empty; extra
        /// query arguments are appended after output_format.
        /// </summary>
        private const string BASE_JSON_URL = "http{2}://{0}{3}/data_request?id={1}&output_format=json";


        /// <summary>
        /// Appended only on LAN requests; WAN requests use https with no explicit port.
        /// </summary>
        private const string LAN_PORT = ":3480";

        private const string WAN_ICON_PATH = "{1}/remote/{0}-en";

        /// <summary>
        /// Sends the LoadTime and DataVersion last stored on the unit; UserData always sends 0 for
        /// the version, and a unit with no device data sends 0 for LoadTime.
        /// </summary>
        private const string BASE_DATA_ARGS = "&LoadTime={0}&DataVersion={1}";
        private const string BASE_ACTION_JSON_URL = "&serviceId={0}";
        private const string SCENE_ACTION_JSON_URL = "urn:micasaverde-com:serviceId:HomeAutomationGateway1&action=RunScene&SceneNum={0}";
        private const string DEVICE_ACTION_JSON_URL = "{0}&DeviceNum={1}&action={2}";
        private const string DEVICE_PARAM_URL = "&{0}={1}";

        /// <summary>
        /// Request ids placed in the data_request id argument; BuildRequest compares against them
        /// to pick the extra arguments and the HAChangeType recorded on the request.
        /// </summary>
        public const string UserData = "user_data2";
        public const string Locate = "locate";
        public const string Status = "lu_status2";
        public const string Action = "lu_action";

        //singleton
        private static HomeAutomation _instance = new HomeAutomation();

        private bool _disposed = false;
        private SSDPFinder _finder = null;

        /// <summary>
        /// Plain delegate fields, raised from whichever thread completes a request. HADeviceChanged
        /// is raised while _objLock is held, so its handlers run while other merges and
        /// deserializations wait.
        /// </summary>
        public EventHandler<HAChangeEventArgs> HADataChanged;
        public EventHandler<HAChangeEventArgs> HADeviceChanged;
        public EventHandler<HAResponseErrorArgs> HAResponseError;

        /// <summary>
        /// Each lock guards its own state: _objLock the unit data and Veras, _objStatusLock the
        /// status timers, _prLock the pending list, _nsLock the network type and status flag,
        /// _localLock IsVeraLocal.
        /// </summary>
        private NetworkInterfaceType _currentNetworkType = NetworkInterfaceType.Unknown;
        private List<PendingRequest> _queuedRequests = new List<PendingRequest>();
        private object _objLock = new object();
        private object _objStatusLock = new object();
        private object _prLock = new object();
        private object _nsLock = new object();
        private object _localLock = new object();
        /// <summary>
        /// One repeating timer per unit, created on the unit's first DeviceData reply and disposed
        /// in Dispose.
        /// </summary>
        private Dictionary<Unit, Timer> _statusTimers = new Dictionary<Unit, Timer>();
        private bool _networkStatusKnown;
        private bool _isVeraLocal;
        private bool _useWan;


        public Locator Veras { get; private set; }
        public Unit CurrrentUnit { get; private set; }

        public NetworkInterfaceType CurrentNetworkType
        {
            get
            {
                lock (_nsLock)
                {
                    return _currentNetworkType;
                }
            }
            private set
            {
                lock (_nsLock)
                {
                    _currentNetworkType = value;
                }
            }

        }

        public bool NetworkStatusKnown
        {
            get
            {
                lock (_nsLock)
                {
                    return _networkStatusKnown;
                }
            }
            set
            {
                lock (_nsLock)
                {
                    _networkStatusKnown = value;
                }
            }
        }
        public bool IsVeraLocal
        {
            get
            {
                lock (_localLock)
                {
                    return _isVeraLocal;
                }
            }
            set
            {
                lock (_localLock)
                {
                    _isVeraLocal = value;
                }
            }
        }

        public static String FormatedWanIconUrl(Unit callUnit, Boolean secure)
        {
            String iconPathedRevisionString = Regex.Replace(callUnit.FirmwareVersion, @"\*", "", RegexOptions.Compiled);
            return String.Format(BASE_ICON_URL, String.Format(WAN_ICON_PATH, iconPathedRevisionString, callUnit.active_server), "{0}", secure ? "s" : String.Empty);
        }

        /// <summary>
        /// Returns an empty string when no unit has been selected.
        /// </summary>
        public String FormatedWanIconUrl(Boolean secure)
        {
            if (CurrrentUnit != null)
            {
                return FormatedWanIconUrl(CurrrentUnit, secure);
            }

            return String.Empty;
        }

        public static String FormatedLanIconUrl(Unit callUnit)
        {
            return String.Format(BASE_ICON_URL, String.Format("{0}/cmh", callUnit.ipAddress), "{0}", String.Empty);
        }

        /// <summary>
        /// With no unit selected, returns the raw template with all three placeholders still
        /// unfilled; otherwise a one-placeholder format string chosen by UseWan.
        /// </summary>
        public String BaseIconUrl
        {
            get
            {
                if (CurrrentUnit != null)
                {
                    if (UseWan)
                    {
                        return FormatedWanIconUrl(CurrrentUnit, true);
                    }
                    else
                    {
                        return FormatedLanIconUrl(CurrrentUnit);
                    }
                }
                else
                {
                    return BASE_ICON_URL;
                }
            }
        }

        public int StatusUpdateFrequency { get; set; }

        /// <summary>
        /// An explicit true always wins. Otherwise WAN is used only after a unit is selected and
        /// SSDP has not marked it local; before a unit exists this returns false.
        /// </summary>
        public bool UseWan 
        {
            get
            {
                if(_useWan)
                    return true;
                else
                {
                    if(CurrrentUnit == null)
                        return false;
                    else
                        return !IsVeraLocal;
                }
            }
            set { _useWan = value; }
        }

        public static HomeAutomation Instance { get { return _instance; } }

        /// <summary>
        /// Runs once, from the static field initializer. The default status period is 10000 ms, and
        /// network detection starts at once.
        /// </summary>
        private HomeAutomation()
        {
            _finder = new SSDPFinder();
            _finder.SSDPResponse += new EventHandler<SSDPResponseEventArgs>(SSDPResponseReceived);
            _finder.SSDPFindComplete +=new EventHandler(SSDPSearchComplete);
            StatusUpdateFrequency = 10000;
            UseWan = false;

            CheckCurrentNetworkType();
        }

        /// <summary>
        /// Clears both flags first, so any MakeRequest issued from now waits until detection
        /// finishes. An available network is recorded as Ethernet and starts the SSDP search;
        /// NetworkStatusKnown then turns true through SSDPResponseReceived or SSDPSearchComplete.
        /// With no network it turns true straight away, and MakeRequest reports the error.
        /// </summary>
        public void CheckCurrentNetworkType()
        {
            IsVeraLocal = false;
            NetworkStatusKnown = false;
            ThreadPool.QueueUserWorkItem((o) =>
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    CurrentNetworkType = NetworkInterfaceType.Ethernet;
                }
                else
                {
                    CurrentNetworkType = NetworkInterfaceType.Unknown;
                }

                if (CurrentNetworkType == NetworkInterfaceType.Wireless80211 || CurrentNetworkType == NetworkInterfaceType.Ethernet)
                {
                    _finder.FindAsync("urn:schemas-micasaverde-com:service:HaDevice:1", 3);
                }
                else
                {
                    NetworkStatusKnown = true;
                }
            });
        }

        /// <summary>
        /// Returns the tracking GUID of the locate request, or a message string from MakeRequest.
        /// Exceptions are routed to HAResponseError and an empty string is returned.
        /// </summary>
        public String FindVeras()
        {
            try
            {
                return MakeRequest(Locate, null);
            }
            catch (Exception ex)
            {
                OnError(new HAResponseErrorArgs(ex));
                return String.Empty;
            }
        }

        /// <summary>
        /// Ends the wait in MakeRequest even when no device answered; IsVeraLocal stays false in
        /// that case.
        /// </summary>
        private void SSDPSearchComplete(object sender, EventArgs e)
        {
            NetworkStatusKnown = true;
        }

        /// <summary>
        /// Any response before a unit is selected marks the network local. Once a unit exists, a
        /// response marks it local only if the sender's address equals the unit's IP, but an
        /// earlier true is kept, so only CheckCurrentNetworkType resets it.
        /// </summary>
        private void SSDPResponseReceived(object sender, SSDPResponseEventArgs e)
        {
            if (CurrrentUnit == null)
            {
                IsVeraLocal = true;
            }
            else
            {
                IPEndPoint ep = e.RemoteDevice as IPEndPoint;
                if (IsVeraLocal || (ep != null && String.Compare(ep.Address.ToString(), CurrrentUnit.ipAddress) == 0))
                {
                    IsVeraLocal = true;
                }
                else
                {
                    IsVeraLocal = false;
                }
            }

            NetworkStatusKnown = true;
        }

        public void ReloadData()
        {
            MakeRequest(UserData);
        }

        //for testing devices that are not connected to the account so we cannot use wan
        public void OverrideVera(Unit veraUnit)
        {
            // With no device data, or a LoadTime of 0, a full user-data load runs, which chains
            // the status load. Otherwise the existing data is announced with tracking id
            // "override" and only the status is fetched.
            CurrrentUnit = veraUnit;
            if (CurrrentUnit.Device == null || CurrrentUnit.Device.LoadTime == 0)
                ReloadData();
            else
            {
                OnDataChanged(new HAChangeEventArgs(HAChangeType.DeviceData, "override"));
                MakeRequest(Status);
            }
        }

        /// <summary>
        /// Callback for both the status timers and the post-action refresh. It sleeps the requested
        /// delay (0 from timers, 2000 ms after an action) and ignores any other state object.
        /// </summary>
        private void UpdateStatus(object objRequest)
        {
            UpdateStatusRequest callRequest = objRequest as UpdateStatusRequest;
            if (callRequest != null)
            {
                Thread.Sleep(callRequest.DelayCallMilliseconds);
                UpdateStatus(callRequest.ForceRefresh);
            }
        }

        /// <summary>
        /// Issues a status request and returns its tracking GUID or a message string.
        /// </summary>
        public String UpdateStatus(bool forceFullUpdate)
        {
            return MakeRequest(Status);
        }

        /// <summary>
        /// Builds the service id and scene number; BuildRequest then prefixes "&amp;serviceId=".
        /// Scene 5 ends the URL with
        /// "...HomeAutomationGateway1&amp;action=RunScene&amp;SceneNum=5".
        /// </summary>
        public String RunScene(int sId)
        {
            return MakeRequest(Action, String.Format(SCENE_ACTION_JSON_URL, sId));
        }


        public String RunAction(Device d, String service, String action, List<VeraUICommandParameter> parameters)
        {
            return RunAction(d.id, service, action, parameters);
        }

        /// <summary>
        /// Service 'S', device 12, action 'SetTarget' and one parameter newTargetValue=1 give
        /// "S&amp;DeviceNum=12&amp;action=SetTarget&amp;newTargetValue=1". Values are URL-encoded
        /// but names are not, and a null parameter list throws at the foreach.
        /// </summary>
        public String RunAction(int deviceId, String service, String action, List<VeraUICommandParameter> parameters)
        {
            StringBuilder str = new StringBuilder();
            str.AppendFormat(DEVICE_ACTION_JSON_URL, service, deviceId, action);

            foreach (VeraUICommandParameter p in parameters)
            {
                str.AppendFormat(DEVICE_PARAM_URL, p.Name, WebUtility.UrlEncode(p.Value));
            }

            return MakeRequest(Action, str.ToString());
        }

        private String MakeRequest(String requestAction)
        {
            return MakeRequest(requestAction, String.Empty);
        }

        /// <summary>
        /// Static, so it depends only on its arguments. Locate needs no unit and uses the fixed
        /// locator URL with no further arguments. Every other request returns null without a unit.
        /// An unrecognised id still gets the base URL and the unique suffix, with command None.
        /// </summary>
        public static PendingRequest BuildRequest(String requestAction, Unit callUnit, String extraArgs, Boolean useWan)
        {
            StringBuilder sb = new StringBuilder();
            HAChangeType requestCommand = HAChangeType.None;

            // Locate is matched ignoring case; the other ids below must match exactly.
            if (String.Compare(requestAction, Locate, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                sb.Append(LOCATOR_URL);
                requestCommand = HAChangeType.Locate;
            }
            else
            {
                if (callUnit == null) return null;
                sb.AppendFormat(BASE_JSON_URL,
                                    useWan ? String.Format(WAN_ACCESS_URL, callUnit.CurrentUser, callUnit.CurrentPassword, callUnit.serialNumber, callUnit.active_server) : callUnit.ipAddress,
                                    requestAction,
                                    useWan ? "s" : String.Empty,
                                    useWan ? String.Empty : LAN_PORT);


                if (String.Compare(requestAction, UserData, StringComparison.Ordinal) == 0)
                {
                    sb.AppendFormat(BASE_DATA_ARGS, callUnit.Device == null ? 0 : callUnit.Device.LoadTime, 0);
                    requestCommand = HAChangeType.DeviceData;
                }
                else if (String.Compare(requestAction, Status, StringComparison.Ordinal) == 0)
                {
                    // Requires CurrentStatus to be non-null. A LoadTime above 0 marks an
                    // incremental StatusChange; 0 marks the first BaseStatus.
                    sb.AppendFormat(BASE_DATA_ARGS, callUnit.CurrentStatus.LoadTime, callUnit.CurrentStatus.DataVersion);
                    if (callUnit.CurrentStatus.LoadTime > 0)
                        requestCommand = HAChangeType.StatusChange;
                    else
                        requestCommand = HAChangeType.BaseStatus;
                }
                else if (String.Compare(requestAction, Action, StringComparison.Ordinal) == 0)
                {
                    sb.AppendFormat(BASE_ACTION_JSON_URL, extraArgs);
                    requestCommand = HAChangeType.Action;
                }

                // A fresh GUID makes every URL distinct, even for identical repeated requests.
                sb.AppendFormat("&MakeMeUnique={0}", Guid.NewGuid());
            }

            return new PendingRequest(new Uri(sb.ToString()), requestCommand, callUnit, true);
        }

        /// <summary>
        /// Blocks the caller, polling every 50 ms for up to 5 s while network detection finishes.
        /// Failures return a message string in place of a tracking GUID and also raise
        /// HAResponseError. With no unit selected, a non-locate request returns an empty string.
        /// </summary>
        private String MakeRequest(String requestAction, String extraArgs)
        {
            DateTime startTime = DateTime.Now;
            while (!NetworkStatusKnown)
            {
                if (startTime.AddSeconds(5) < DateTime.Now)
                {
                    OnError(new HAResponseErrorArgs(new Exception("Failed to detect network status")));
                    return "Failed to detect network status";
                }
                Thread.Sleep(50);
            }

            if (CurrentNetworkType == NetworkInterfaceType.Unknown)
            {
                OnError(new HAResponseErrorArgs(new Exception("Please connect to a network")));
                return "Please connect to a network";
            }

            PendingRequest request = BuildRequest(requestAction, CurrrentUnit, extraArgs, UseWan);

            if(request != null)
            {
                // The request is listed and its handler attached before the download starts, so a
                // completion finds it in the list.
                lock (_prLock)
                {
                    _queuedRequests.Add(request);
                }

                request.OnComplete += new RequestComplete(request_OnComplete);

                request.DownloadAsync();
                return request.TrackingGUID;
            }

            return String.Empty;
        }

        /// <summary>
        /// For each device in the status reply, finds the loaded device with the same id, replaces
        /// any state with the same service and variable (the new state goes to the end of the list)
        /// and appends new ones, then copies the status and raises HADeviceChanged. Devices not in
        /// the loaded list are ignored, and exceptions go to HAResponseError.
        /// </summary>
        private void UpdateDeviceStatus(String trackingGUID, VeraStatus currentStatus)
        {
            try
            {
                lock (_objLock)
                {
                    if (CurrrentUnit != null && currentStatus != null && CurrrentUnit.Device != null)
                    {
                        //merge in the device details
                        foreach (Device sDevice in currentStatus.devices)
                        {
                            //get the device we should alter
                            foreach (Device src in CurrrentUnit.Device.devices)
                            {
                                if (sDevice.id == src.id)
                                {
                                    foreach (State newState in sDevice.states)
                                    {
                                        State existingState = null;
                                        foreach (State srcState in src.states)
                                        {
                                            if (String.Compare(newState.service, srcState.service) == 0 && String.Compare(newState.variable, srcState.variable) == 0)
                                            {
                                                existingState = srcState;
                                                break;
                                            }
                                        }

                                        if (existingState != null)
                                        {
                                            src.states.Remove(existingState);
                                        }

                                        src.states.Add(newState);
                                    }

                                    src.status = sDevice.status;
                                    if (HADeviceChanged != null)
                                    {
                                        HADeviceChanged(this, new HAChangeEventArgs(HAChangeType.DeviceStatus, trackingGUID, src));
                                    }

                                    break;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OnError(new HAResponseErrorArgs(ex));
            }
        }

        void OnError(HAResponseErrorArgs error)
        {
            if (HAResponseError != null)
                HAResponseError(this, error);
        }

        /// <summary>
        /// Checks run in order: no reply at all, the rejected-credentials text, a transport error,
        /// then dispatch by command. The request leaves the pending list first and is re-added only
        /// when it is retried on another server.
        /// </summary>
        void request_OnComplete(PendingRequest sender)
        {
            string dataResult = string.Empty;
            try
            {
                lock (_prLock)
                {
                    _queuedRequests.Remove(sender);
                }

                // No text, no bytes and no error. Under WAN the request is retried only if
                // GetNextServer actually changed the active server; otherwise a no-reply error is
                // raised.
                if (String.IsNullOrEmpty(sender.Result) && sender.ByteResult == null && sender.Error == null)
                {
                    //likely a wan device that is not reachable
                    if (UseWan)
                    {
                        string oldServer = sender.CallUnit.active_server;
                        sender.CallUnit.GetNextServer();
                        if (String.Compare(oldServer, sender.CallUnit.active_server, StringComparison.InvariantCultureIgnoreCase) != 0)
                        {
                            // Swaps the old server text for the new one anywhere in the URL and
                            // reuses the same request object.
                            sender.RequestUri = new Uri(sender.RequestUri.ToString().Replace(oldServer, sender.CallUnit.active_server));
                            lock (_prLock)
                            {
                                _queuedRequests.Add(sender);
                            }
                            sender.DownloadAsync();
                            return;
                        }
                    }

                    OnError(new HAResponseErrorArgs(new Exception("No reply from the controller")));
                    return;
                }

                // Matches the controller's exact reply text, ignoring case.
                if (String.Compare("Invalid user/pass.", sender.Result, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    OnError(new HAResponseErrorArgs(new Exception(sender.Result)));
                    return;
                }

                if (sender.Error != null)
                {
                    // A NotFound reply under WAN is retried on the next server without checking
                    // whether the server changed.
                    if (UseWan && string.Compare("NotFound.", sender.Result, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        string oldServer = sender.CallUnit.active_server;
                        sender.CallUnit.GetNextServer();
                        sender.RequestUri = new Uri(sender.RequestUri.ToString().Replace(oldServer, sender.CallUnit.active_server));
                        lock (_prLock)
                        {
                            _queuedRequests.Add(sender);
                        }
                        
                        sender.DownloadAsync();
                        return;
                    }

                    OnError(new HAResponseErrorArgs(sender.Error));
                    return;
                }

                switch (sender.Command)
                {
                    // Replaces the located unit list. The first unit is taken only when none is
                    // selected yet, and user data is then requested. An empty list raises an error
                    // and skips HADataChanged, while a null list falls through to it.
                    case HAChangeType.Locate:
                        lock (_objLock)
                        {
                            Veras = JsonConvert.DeserializeObject<Locator>(sender.Result);
                        }
                        if (CurrrentUnit == null && Veras.units != null && Veras.units.Count > 0)
                        {
                            CurrrentUnit = Veras.units[0];
                            MakeRequest(UserData);
                        }
                        else if (Veras.units != null && Veras.units.Count == 0)
                        {
                            OnError(new HAResponseErrorArgs(new Exception("no units found!")));
                            return;
                        }

                        break;
                    // Replaces the device data wholesale, then requests status. The timer's due
                    // time and period both come from StatusUpdateFrequency when it is created, so
                    // later changes to that property do not affect existing timers.
                    case HAChangeType.DeviceData:
                        lock (_objLock)
                        {
                            CurrrentUnit.Device = JsonConvert.DeserializeObject<VeraDevice>(sender.Result);
                        }
                        this.MakeRequest(Status);
                        //start the status timners
                        lock (_objStatusLock)
                        {
                            if (!_statusTimers.ContainsKey(sender.CallUnit))
                            {
                                Timer statusTimer = new Timer(new TimerCallback(this.UpdateStatus), new UpdateStatusRequest(sender.CallUnit, false, 0), this.StatusUpdateFrequency, this.StatusUpdateFrequency);
                                _statusTimers.Add(sender.CallUnit, statusTimer);
                            }
                        }
                        break;
                    // Stores the reply's LoadTime and DataVersion first, so the next status
                    // request sends them, then merges the device states.
                    case HAChangeType.BaseStatus:
                        {
                            VeraStatus newStatus = JsonConvert.DeserializeObject<VeraStatus>(sender.Result);
                            lock (_objLock)
                            {
                                CurrrentUnit.CurrentStatus.LoadTime = newStatus.LoadTime;
                                CurrrentUnit.CurrentStatus.DataVersion = newStatus.DataVersion;
                            }

                            UpdateDeviceStatus(sender.TrackingGUID, newStatus);
                        }
                        break;
                    case HAChangeType.StatusChange:
                        {
                            VeraStatus deviceStatus = JsonConvert.DeserializeObject<VeraStatus>(sender.Result);
                            lock (_objLock)
                            {
                                CurrrentUnit.CurrentStatus.LoadTime = deviceStatus.LoadTime;
                                CurrrentUnit.CurrentStatus.DataVersion = deviceStatus.DataVersion;
                            }

                            UpdateDeviceStatus(sender.TrackingGUID, deviceStatus);
                        }
                        break;
                    // Only this case passes the reply text on to HADataChanged, and a status
                    // refresh follows 2000 ms later on a pool thread.
                    case HAChangeType.Action:
                        dataResult = sender.Result;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(this.UpdateStatus), new UpdateStatusRequest(sender.CallUnit, true, 2000));
                        break;
                }


                // Raised for every reply that reaches here, with an empty result except for
                // actions.
                OnDataChanged(new HAChangeEventArgs(sender.Command, sender.TrackingGUID, dataResult));

            }
            catch (Exception ex)
            {
                OnError(new HAResponseErrorArgs(ex));
            }
        }

        void OnDataChanged(HAChangeEventArgs e)
        {
            if (HADataChanged != null)
                HADataChanged(this, e);
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the timers and the SSDP finder under the status lock. The timer map is cleared
        /// to null only when it held timers, and _disposed is set whatever the argument.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    lock (_objStatusLock)
                    {
                        if (_statusTimers != null && _statusTimers.Count > 0)
                        {
                            foreach (Timer t in _statusTimers.Values)
                            {
                                t.Dispose();
                            }
                            _statusTimers = null;
                        }

                        if (_finder != null)
                        {
                            _finder.Dispose();
                        }

                    }
                }
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
