/*
 * Runs each job end to end through the shared HomeAutomation.Instance, in the order the tests are
 * written. Later tests depend on what earlier ones leave behind: FindVeras fills CurrrentUnit for
 * the action, scene and WAN tests, and Dispose comes last. The static constructor routes all three
 * library events to Received, which hands them to the single _waiter slot. WaitFor fills that
 * slot, starts a job, blocks until a fitting event arrives or 20 s pass, and then empties the
 * slot. Events that arrive while no WaitFor is running are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using zaltania.VeraControllerLib.JsonObjects;
using zaltania.VeraControllerLib.UPnP;

namespace zaltania.VeraControllerLib.Tests
{
    /// <summary>
    /// Runs the tests of a class in the order they are written, so the jobs on the one
    /// HomeAutomation.Instance follow each other as a caller runs them.
    /// </summary>
    public class DeclarationOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // The cast expects each test case's method to be reflection-based, because its
            // MetadataToken supplies the sort key.
            return testCases.OrderBy(t => ((IReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
        }
    }

    /// <summary>
    /// Every job end to end against the stand-in controller (stubs/controller.py), through
    /// HomeAutomation.Instance as a caller uses it.
    /// </summary>
    [TestCaseOrderer("zaltania.VeraControllerLib.Tests.DeclarationOrderer", "VeraControllerLib.Tests")]
    public class JobTests
    {
        private const string SwitchPower = "urn:upnp-org:serviceId:SwitchPower1";
        /// <summary>
        /// The same 20 s limit is used by WaitFor, the spin waits and the deadline of the Dispose
        /// test.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        /// <summary>
        /// There is only one slot, so only one WaitFor may be running at a time.
        /// </summary>
        private static Action<EventArgs> _waiter;

        private static HomeAutomation HA { get { return HomeAutomation.Instance; } }

        static JobTests()
        {
            // Status updates every 1000 ms. The Dispose test waits for three times this value of
            // silence.
            HA.StatusUpdateFrequency = 1000;
            HA.HADataChanged += Received;
            HA.HADeviceChanged += Received;
            HA.HAResponseError += Received;
        }

        private static void Received(object sender, EventArgs e)
        {
            // The slot is read once into a local, so WaitFor clearing it between the null check
            // and the call cannot cause a null call.
            Action<EventArgs> waiter = _waiter;
            if (waiter != null)
            {
                waiter(e);
            }
        }

        /// <summary>
        /// Starts a job and waits for the first event that fits; the test is checked on the
        /// library's thread, while the event is raised.
        /// </summary>
        private static T WaitFor<T>(Func<T, bool> fits, Action start) where T : EventArgs
        {
            T found = null;
            ManualResetEvent done = new ManualResetEvent(false);
            _waiter = e =>
            {
                T args = e as T;
                // The found == null check keeps the first fitting event even if more fit before
                // the slot is cleared.
                if (found == null && args != null && fits(args))
                {
                    found = args;
                    done.Set();
                }
            };
            start();
            bool signalled = done.WaitOne(Timeout);
            // The slot is cleared before the assert, including after a timeout, so later events no
            // longer reach this closure.
            _waiter = null;
            Assert.True(signalled, "no fitting " + typeof(T).Name);
            return found;
        }

        private static string StateValue(Device device, string variable)
        {
            // Takes the first state with this variable name from any service of the device, or
            // null if there is none.
            return device.states.Where(s => s.variable == variable).Select(s => s.value).FirstOrDefault();
        }

        private static bool IsDeviceStatus(HAChangeEventArgs e, int id, string variable, string value)
        {
            return e.ChangeType == HAChangeType.DeviceStatus && e.Device.id == id && StateValue(e.Device, variable) == value;
        }

        /// <summary>
        /// Switches the lamp (device 3) with the command of its static data that changes it,
        /// and waits for the reply and the new state.
        /// </summary>
        private static void SwitchLamp()
        {
            Device lamp = HA.CurrrentUnit.Device.devices.Single(d => d.id == 3);
            StaticData data = HA.CurrrentUnit.Device.static_data.Single(s => s.device_type == lamp.device_type);
            // Picks the first control on the first tab whose first parameter differs from the
            // lamp's current Status, so each call toggles the lamp. For example, Status "0" picks
            // the command that sends "1".
            VeraUICommand command = data.Tabs[0].Control.Select(c => c.Command).First(c => c.Parameters[0].Value != StateValue(lamp, "Status"));

            HAChangeEventArgs reply = WaitFor<HAChangeEventArgs>(e => e.ChangeType == HAChangeType.Action, () => HA.RunAction(lamp, command.Service, command.Action, command.Parameters));
            Assert.Contains("SetTargetResponse", reply.Result);
            // The empty start action runs no new job. It only waits for device 3 to report the
            // value just sent.
            WaitFor<HAChangeEventArgs>(e => IsDeviceStatus(e, 3, "Status", command.Parameters[0].Value), () => { });
        }

        private static void WaitForNetworkStatus()
        {
            Assert.True(SpinWait.SpinUntil(() => HA.NetworkStatusKnown, Timeout));
        }

        [Fact]
        public void FindsControllerOnLan()
        {
            WaitForNetworkStatus();

            // On the LAN the controller was found locally, so IsVeraLocal is true.
            Assert.True(HA.IsVeraLocal);

            // A search started inside an open one's window ends it and runs its own window.
            using (SSDPFinder finder = new SSDPFinder())
            {
                int completed = 0;
                finder.SSDPFindComplete += (sender, e) => Interlocked.Increment(ref completed);
                finder.FindAsync("urn:schemas-micasaverde-com:service:HaDevice:1", 1);
                finder.FindAsync("urn:schemas-micasaverde-com:service:HaDevice:1", 3);
                // After 2 s, the first search's 1 s window has passed, so a count of 0 shows that
                // the ended search raised no completion event. The single completion that follows
                // belongs to the 3 s search.
                Thread.Sleep(2000);
                Assert.Equal(0, completed);
                Assert.True(SpinWait.SpinUntil(() => completed == 1, Timeout));
            }
        }

        [Fact]
        public void FindVeras_LoadsDevicesAndTheirStatus()
        {
            HashSet<int> updated = new HashSet<int>();
            // HashSet.Add returns false for an id it already holds, so the count reaches 4 only
            // after four different devices have each reported a status.
            WaitFor<HAChangeEventArgs>(e => e.ChangeType == HAChangeType.DeviceStatus && updated.Add(e.Device.id) && updated.Count == 4, () => HA.FindVeras());

            Assert.Equal("30012345", HA.Veras.units.Single().serialNumber);
            Assert.Same(HA.Veras.units[0], HA.CurrrentUnit);
            Device dimmer = HA.CurrrentUnit.Device.devices.Single(d => d.id == 4);
            Assert.Equal("Hall Dimmer", dimmer.name);
            Assert.Equal(HADeviceCategory.DIMMABLE_LIGHT, dimmer.category_num);
            Assert.Equal("0", StateValue(dimmer, "LoadLevelStatus"));
            // subcategory_num is a plain int and is read here through the security subcategory
            // enum.
            Assert.Equal(HADeviceSecuritySubcategory.DOOR, (HADeviceSecuritySubcategory)HA.CurrrentUnit.Device.devices.Single(d => d.id == 5).subcategory_num);
            Assert.Equal("icons/Dimmable_Light_0.png", HA.CurrrentUnit.Device.static_data.Single(s => s.device_type == dimmer.device_type).LocalIconMinPath);
            Assert.True(HA.CurrrentUnit.CurrentStatus.LoadTime > 0);
        }

        [Fact]
        public void OverrideVera_LoadsAnUnloadedUnit_AndReusesALoadedOne()
        {
            // Setting Device to null marks the unit as not loaded, so the first OverrideVera
            // fetches its devices. The second call on the same, now loaded unit raises DeviceData
            // with TrackingGUID "override" instead of loading again.
            Unit unit = new Unit { serialNumber = "30012345", ipAddress = "127.0.0.1", Device = null };

            WaitFor<HAChangeEventArgs>(e => e.ChangeType == HAChangeType.DeviceData, () => HA.OverrideVera(unit));
            Assert.Equal(4, unit.Device.devices.Count);

            HAChangeEventArgs reused = WaitFor<HAChangeEventArgs>(e => e.ChangeType == HAChangeType.DeviceData, () => HA.OverrideVera(unit));
            Assert.Equal("override", reused.TrackingGUID);
        }

        [Fact]
        public void RunAction_ChangesTheDeviceState()
        {
            SwitchLamp();
        }

        [Fact]
        public void RunScene_ChangesTheStatesOfItsDevices()
        {
            WaitFor<HAChangeEventArgs>(e => IsDeviceStatus(e, 4, "LoadLevelStatus", "40"), () => HA.RunScene(1));

            Assert.Equal("1", StateValue(HA.CurrrentUnit.Device.devices.Single(d => d.id == 3), "Status"));
        }

        [Fact]
        public void Wan_FailsOverToTheNextServer_AndChecksCredentials()
        {
            Unit lanUnit = HA.CurrrentUnit;
            // Every server certificate is accepted for the https requests of this test, and the
            // finally block resets this.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            HA.UseWan = true;
            try
            {
                Unit located = HA.Veras.units[0];
                // The unit starts on the primary server with the located forward servers, and the
                // test expects it to end on the secondary server after failing over.
                Unit wanUnit = new Unit { serialNumber = located.serialNumber, FirmwareVersion = located.FirmwareVersion, active_server = HomeAutomation.WAN_PRIMARY_SERVER, forward_servers = located.forward_servers, CurrentUser = "demo", CurrentPassword = "secret" };
                WaitFor<HAChangeEventArgs>(e => e.ChangeType == HAChangeType.DeviceData, () => HA.OverrideVera(wanUnit));
                Assert.Equal(HomeAutomation.WAN_SECONDARY_SERVER, wanUnit.active_server);
                Assert.Equal(4, wanUnit.Device.devices.Count);
                // After the switch to the WAN, BaseIconUrl follows the WAN template.
                Assert.Equal("https://fwd1.mios.com/remote/1.5.622-en/skins/default/{0}", HA.BaseIconUrl);
                SwitchLamp();

                Unit wrongPassword = new Unit { serialNumber = located.serialNumber, active_server = HomeAutomation.WAN_SECONDARY_SERVER, CurrentUser = "demo", CurrentPassword = "wrong" };
                // A wrong password ends in an HAResponseError whose message is checked, rather
                // than in a DeviceData event.
                HAResponseErrorArgs error = WaitFor<HAResponseErrorArgs>(e => true, () => HA.OverrideVera(wrongPassword));
                Assert.Equal("Invalid user/pass.", error.Error.Message);
            }
            finally
            {
                // Restores the LAN unit so that the tests after this one run on the LAN again.
                HA.UseWan = false;
                HA.OverrideVera(lanUnit);
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        [Fact]
        public void ActionOnUnknownDevice_RaisesTheRequestsError()
        {
            // Device 99 does not exist, so the request fails with an HTTP 404 carried in a
            // WebException.
            HAResponseErrorArgs error = WaitFor<HAResponseErrorArgs>(e => e.Error is WebException, () => HA.RunAction(99, SwitchPower, "SetTarget", new List<VeraUICommandParameter>()));

            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)((WebException)error.Error).Response).StatusCode);
        }

        [Fact]
        public void Dispose_StopsTheStatusUpdates()
        {
            DateTime lastEvent = DateTime.Now;
            // Any event after Dispose moves lastEvent forward.
            _waiter = e => lastEvent = DateTime.Now;
            HA.Dispose();

            // status updates already queued may still come in; then none may follow
            DateTime end = DateTime.Now + Timeout;
            // With a frequency of 1000 ms, the loop ends after 3000 ms without an event. It fails
            // if events keep arriving until the 20 s deadline.
            while (DateTime.Now - lastEvent < TimeSpan.FromMilliseconds(3 * HA.StatusUpdateFrequency))
            {
                Assert.True(DateTime.Now < end, "status updates go on after Dispose");
                Thread.Sleep(100);
            }

            _waiter = null;
        }
    }
}
