/*
 * Checks the local icon paths that StaticData derives from flashicon, and the LAN and WAN icon URL
 * templates built from a unit's address, server and firmware.
 */
using Xunit;
using zaltania.VeraControllerLib.JsonObjects;

namespace zaltania.VeraControllerLib.Tests
{
    public class IconTests
    {
        /// <summary>
        /// A swf icon gets the suffixes _0 and _100 for the two paths. The sensor gets the same
        /// plain png for both, and a null flashicon gives null for both.
        /// </summary>
        [Theory]
        [InlineData("icons/Binary_Light.swf", "icons/Binary_Light_0.png", "icons/Binary_Light_100.png")]
        [InlineData("icons/Temperature_Sensor.swf", "icons/Temperature_Sensor.png", "icons/Temperature_Sensor.png")]
        [InlineData(null, null, null)]
        public void StaticData_IconPaths(string flashicon, string minPath, string maxPath)
        {
            StaticData data = new StaticData { flashicon = flashicon };

            Assert.Equal(minPath, data.LocalIconMinPath);
            Assert.Equal(maxPath, data.LocalIconMaxPath);
        }

        [Fact]
        public void IconUrls_LanAndWan()
        {
            Unit unit = new Unit { ipAddress = "127.0.0.1", FirmwareVersion = "*1.5.622*", active_server = "fwd1.mios.com" };

            Assert.Equal("http://127.0.0.1/cmh/skins/default/{0}", HomeAutomation.FormatedLanIconUrl(unit));
            // The WAN template uses the firmware version without its surrounding asterisks plus
            // "-en", while the LAN template ignores the firmware version.
            Assert.Equal("https://fwd1.mios.com/remote/1.5.622-en/skins/default/{0}", HomeAutomation.FormatedWanIconUrl(unit, true));
        }
    }
}
