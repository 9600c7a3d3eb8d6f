using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Device information that rarely changes. This is only retrieved as part of the device list.
    /// </summary>
    public class StaticData
    {
        string _overrideMaxPath;
        string _overrideMinPath;
        string _overrideFlashPath;

        /// <summary>
        /// The icon override map is filled with fixed door lock, sensor and generic icon names; a
        /// null flashicon makes the icon path getters fail.
        /// </summary>
        public StaticData()
        {
            Tabs = new List<VeraUITab>();
            this.OverrideDeviceIcon = new Dictionary<string, string>();
            OverrideDeviceIcon.Add("icons/Door_Lock_open.png", "icons/Door_Lock_0.png");
            OverrideDeviceIcon.Add("icons/Door_Lock.png", "icons/Door_Lock_100.png");
            OverrideDeviceIcon.Add("icons/Temperature_Sensor.png", "icons/Temperature_Sensor.png");
            OverrideDeviceIcon.Add("icons/devices.png", "icons/devices.png");
            OverrideDeviceIcon.Add("icons/Humidity_Sensor.png", "icons/Humidity_Sensor.png");


        }

        public string flashicon { get; set; }

        /// <summary>
        /// Used on the edit device page.
        /// </summary>
        public string imgIconBody { get; set; }

        /// <summary>
        /// Used on edit page to choose icon.
        /// </summary>
        public string imgIconDimmable { get; set; }

        /// <summary>
        /// Used on edit page to choose icon.
        /// </summary>
        public string imgIconTurnable { get; set; }

        /// <summary>
        /// Icon at 0% to use in List or PivotItem Header.
        /// </summary>
        public string imgIconMin { get; set; }

        /// <summary>
        /// Icon at 100% to use in List or PivotItem Header.
        /// </summary>
        public string imgIconMax { get; set; }

        /// <summary>
        /// Devices directory to prepend to flashicon if the value is a relative path.
        /// </summary>
        public string halloIconsDir { get; set; }

        /// <summary>
        /// Raw value as sent by the controller.
        /// </summary>
        public int inScene { get; set; }

        /// <summary>
        /// Single tile on/off button.
        /// </summary>
        public string ToggleButton { get; set; }

        /// <summary>
        /// Type of device such as binary sensor or a custom plugin/UPnP device.
        /// </summary>
        public string DeviceType { get; set; }

        public string device_type { get; set; }

        /// <summary>
        /// Top level command panel status widgets to be shown based on state_icons.
        /// </summary>
        public DeviceDisplayStatus DisplayStatus { get; set; }

        public DocUrl doc_url { get; set; }

        public List<VeraUITab> Tabs { get; set; }

        /// <summary>
        /// Gets the list of scenes to which the this device belongs. Not parsed from json received from the controller.
        /// </summary>
        public Dictionary<string, Dictionary<string, VeraUISceneGroupCommand>> sceneList { get; set; }

        /// <summary>
        /// Maps an icon path to the path to use instead; when a key maps to itself the name is kept
        /// without a _0 or _100 suffix.
        /// </summary>
        public Dictionary<string, string> OverrideDeviceIcon { get; set; }

        /// <summary>
        /// The path to icon at 0% state. Converts the icon name such as Toggler_Door.png to Toggler_Door_0.png needed on the late Vera Firmware (Edge HA).
        /// </summary>
        public string LocalIconMinPath
        {
            // The result is cached in _overrideMinPath, so later changes to imgIconMin or
            // flashicon have no effect once a path is set.
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_overrideMinPath))
                    {
                        if (string.IsNullOrEmpty(this.imgIconMin))
                        {
                            if (OverrideDeviceIcon.ContainsKey(this.LocalIcon))
                            {
                                this.imgIconMin = OverrideDeviceIcon[LocalIcon];
                            }
                            else
                            {
                                // Inserts _0 before a .png ending, e.g. icons/Switch.png becomes
                                // icons/Switch_0.png; a name without .png is left unchanged.
                                this.imgIconMin = Regex.Replace(this.LocalIcon, @"(.+(?=\.png))(\.png)", @"$1_0.png", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                            }
                        }

                        if (!string.IsNullOrEmpty(this.imgIconMin) && OverrideDeviceIcon.ContainsKey(this.imgIconMin))
                        {
                            _overrideMinPath = OverrideDeviceIcon[this.imgIconMin];
                        }
                        else
                        {
                            _overrideMinPath = this.imgIconMin;
                        }

                        // Right assumption for the late model Edge Vera firmware
                        _overrideMinPath = Path.ChangeExtension(_overrideMinPath, ".png");
                    }

                    return _overrideMinPath;
                }
                catch (Exception)
                { }
                // Reached only when an exception is thrown, for example when LocalIcon is null;
                // returns the raw imgIconMin.
                return this.imgIconMin;
            }
        }

        /// <summary>
        /// The path to icon at 100% state. Converts the icon name such as Toggler_Door.png to Toggler_Door_100.png needed on the late Vera Firmware (Edge HA).
        /// </summary>
        public string LocalIconMaxPath
        {
            // Cached like LocalIconMinPath. On an exception the cache stays null and the next read
            // tries again.
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_overrideMaxPath))
                    {
                        if (string.IsNullOrEmpty(this.imgIconMax))
                        {
                            if (OverrideDeviceIcon.ContainsKey(this.LocalIcon))
                            {
                                this.imgIconMax = OverrideDeviceIcon[LocalIcon];
                            }
                            else
                            {
                                // Example: icons/Switch.png becomes icons/Switch_100.png.
                                this.imgIconMax = Regex.Replace(this.LocalIcon, @"(.+(?=\.png))(\.png)", @"$1_100.png", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                            }
                        }

                        if (OverrideDeviceIcon.ContainsKey(this.imgIconMax))
                        {
                            _overrideMaxPath = OverrideDeviceIcon[this.imgIconMax];
                        }
                        else if (this.LocalIconMinPath != null && Regex.IsMatch(this.LocalIconMinPath, Path.GetFileNameWithoutExtension(this.imgIconMax), RegexOptions.Compiled))
                        {
                            _overrideMaxPath = Regex.Replace(this.imgIconMin, @"_\d", "_100", RegexOptions.Compiled);
                        }
                        else
                        {
                            _overrideMaxPath = this.imgIconMax;
                        }

                        // Right assumption for the late model Edge Vera firmware
                        _overrideMaxPath = Path.ChangeExtension(_overrideMaxPath, ".png");
                    }
                }
                catch
                { }

                return _overrideMaxPath;
            }
        }

        /// <summary>
        /// Path to the flash icon with its extension changed to png.
        /// </summary>
        public string LocalIcon
        {
            get
            {
                if (string.IsNullOrEmpty(_overrideFlashPath))
                {
                    // Cached once; a null flashicon gives null, so the path is worked out again on
                    // each read.
                    _overrideFlashPath = Path.ChangeExtension(this.flashicon, ".png");
                }

                return _overrideFlashPath;
            }
        }
    }
}
