/*
 * Checks HomeAutomation.BuildRequest and Unit.GetNextServer without any network. The tests cover
 * which change type each request maps to, how the request address is built for the LAN and the
 * WAN, and the order in which servers are tried. The assembly attribute turns off parallel test
 * runs for the whole assembly, so these tests never overlap the job tests that share
 * HomeAutomation.Instance.
 */
using System.Collections.Generic;
using Xunit;
using zaltania.VeraControllerLib.JsonObjects;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zaltania.VeraControllerLib.Tests
{
    public class BuildRequestTests
    {
        /// <summary>
        /// Each test builds a new unit, because the tests change CurrentStatus and active_server.
        /// </summary>
        private static Unit MakeUnit()
        {
            return new Unit
            {
                serialNumber = "30012345",
                ipAddress = "127.0.0.1",
                active_server = HomeAutomation.WAN_PRIMARY_SERVER,
                CurrentUser = "demo",
                CurrentPassword = "secret"
            };
        }

        [Fact]
        public void Locate_NeedsNoUnit_OtherRequestsDo()
        {
            // Locate is the only request built with a null unit. A UserData request without a unit
            // comes back null.
            PendingRequest request = HomeAutomation.BuildRequest(HomeAutomation.Locate, null, null, false);

            Assert.Equal(HAChangeType.Locate, request.Command);
            Assert.Equal("http://sta1.mios.com/locator_json.php", request.RequestUri.ToString());
            Assert.Null(HomeAutomation.BuildRequest(HomeAutomation.UserData, null, null, false));
        }

        [Fact]
        public void DataAndStatus_GoToLanPort_StatusChangesOnceLoaded()
        {
            Unit unit = MakeUnit();

            PendingRequest data = HomeAutomation.BuildRequest(HomeAutomation.UserData, unit, null, false);
            Assert.Equal(HAChangeType.DeviceData, data.Command);
            // On a new unit, LoadTime and DataVersion are both 0. The address is checked only up
            // to MakeMeUnique=, so the value that follows it is not pinned.
            Assert.StartsWith("http://127.0.0.1:3480/data_request?id=user_data2&output_format=json&LoadTime=0&DataVersion=0&MakeMeUnique=", data.RequestUri.ToString());

            // While LoadTime is 0, a Status request maps to BaseStatus. Once LoadTime is 1700 and
            // DataVersion is 42, it maps to StatusChange and carries both numbers in its query.
            Assert.Equal(HAChangeType.BaseStatus, HomeAutomation.BuildRequest(HomeAutomation.Status, unit, null, false).Command);

            unit.CurrentStatus.LoadTime = 1700;
            unit.CurrentStatus.DataVersion = 42;
            PendingRequest status = HomeAutomation.BuildRequest(HomeAutomation.Status, unit, null, false);
            Assert.Equal(HAChangeType.StatusChange, status.Command);
            Assert.Contains("id=lu_status2&output_format=json&LoadTime=1700&DataVersion=42&", status.RequestUri.ToString());
        }

        [Fact]
        public void Action_OverWan_GoesThroughActiveServerWithCredentials()
        {
            // The last argument selects the WAN. The request then goes over https to the active
            // server, with user, password and serial number in the path. The third argument is
            // appended unchanged after serviceId=.
            PendingRequest request = HomeAutomation.BuildRequest(HomeAutomation.Action, MakeUnit(), "urn:upnp-org:serviceId:SwitchPower1&DeviceNum=3&action=SetTarget&newTargetValue=1", true);

            Assert.Equal(HAChangeType.Action, request.Command);
            Assert.StartsWith("https://fwd2.mios.com/demo/secret/30012345/data_request?id=lu_action&output_format=json&serviceId=urn:upnp-org:serviceId:SwitchPower1&DeviceNum=3&action=SetTarget&newTargetValue=1&MakeMeUnique=", request.RequestUri.ToString());
        }

        [Fact]
        public void GetNextServer_MovesToNextServer_AndStaysOnTheLast()
        {
            Unit listed = MakeUnit();
            // With forward servers listed, the active server moves to the next entry and stays on
            // the last. If active_server is not in the list, FindIndex gives -1, so the move goes
            // to the first entry.
            listed.forward_servers = new List<VeraServer> { new VeraServer { hostName = "fwd2.mios.com" }, new VeraServer { hostName = "fwd3.mios.com" } };
            listed.GetNextServer();
            Assert.Equal("fwd3.mios.com", listed.active_server);
            listed.GetNextServer();
            Assert.Equal("fwd3.mios.com", listed.active_server);

            // With no list, only the primary server switches to the secondary, so a second call
            // leaves the secondary in place.
            Unit unlisted = MakeUnit();
            unlisted.GetNextServer();
            Assert.Equal(HomeAutomation.WAN_SECONDARY_SERVER, unlisted.active_server);
            unlisted.GetNextServer();
            Assert.Equal(HomeAutomation.WAN_SECONDARY_SERVER, unlisted.active_server);
        }
    }
}
