/*
 * Finds a home automation controller, prints each device with its state variables and, when the
 * arguments ask for it, runs one scene or one device action and waits for a state change. Main
 * subscribes two handlers to HomeAutomation.Instance that share the static fields below.
 * DataChanged sets _loaded on the BaseStatus reply, and Main waits for that before it reads
 * CurrrentUnit. DeviceChanged compares each state with the value last stored in _values and sets
 * _changesSeen on a real difference. After that, a StatusChange event sets _changed, which ends
 * Main's second wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using zaltania.VeraControllerLib.JsonObjects;

namespace zaltania.VeraControllerLib.Example
{
    /// <summary>
    /// Finds the controller, lists its devices and, when asked, runs a scene or a device action and
    /// prints the state changes that follow:
    ///   Example.exe
    ///   Example.exe scene 1
    ///   Example.exe action 3 urn:upnp-org:serviceId:SwitchPower1 SetTarget newTargetValue=1
    /// </summary>
    class Program
    {
        /// <summary>
        /// Main reads the device list only after this is set, so it never reads a unit whose status
        /// is not loaded yet.
        /// </summary>
        private static readonly ManualResetEvent _loaded = new ManualResetEvent(false);
        private static readonly ManualResetEvent _changed = new ManualResetEvent(false);
        /// <summary>
        /// Keyed by device id, service and variable, and holds the last value DeviceChanged saw for
        /// each state.
        /// </summary>
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        /// <summary>
        /// Once set, this flag is never cleared, so every later StatusChange event sets _changed
        /// again.
        /// </summary>
        private static bool _changesSeen;

        static int Main(string[] args)
        {
            HomeAutomation ha = HomeAutomation.Instance;
            ha.HAResponseError += (s, e) => Console.WriteLine("Error: {0}", e.Error.Message);
            ha.HADataChanged += DataChanged;
            ha.HADeviceChanged += DeviceChanged;

            ha.FindVeras();
            // WaitOne returns false after 15 s without a BaseStatus event, and then the program
            // exits with code 1.
            if (!_loaded.WaitOne(TimeSpan.FromSeconds(15)))
            {
                Console.WriteLine("No controller found.");
                return 1;
            }

            foreach (Device d in ha.CurrrentUnit.Device.devices)
            {
                // The static data is matched to the device by device_type, and the icon column
                // stays empty when no entry matches.
                StaticData data = ha.CurrrentUnit.Device.static_data.FirstOrDefault(s => s.device_type == d.device_type);
                // BaseIconUrl is a format template with one {0} slot, and the device type's icon
                // path goes into that slot.
                Console.WriteLine("{0} {1} [{2}] icon: {3}", d.id, d.name, d.category_num, data == null ? String.Empty : String.Format(ha.BaseIconUrl, data.LocalIconMinPath));
                foreach (State state in d.states)
                {
                    Console.WriteLine("    {0} {1} = {2}", state.service, state.variable, state.value);
                }
            }

            // A scene needs two arguments and an action needs at least four. Any other set of
            // arguments only lists the devices and exits with 0.
            if (args.Length >= 2 && (args[0] == "scene" || (args[0] == "action" && args.Length >= 4)))
            {
                if (args[0] == "scene")
                {
                    ha.RunScene(Int32.Parse(args[1]));
                }
                else
                {
                    // Each argument after the fourth is split at its first '=' only:
                    // "newTargetValue=1" gives the name newTargetValue and the value "1", "a=b=c"
                    // gives the name a and the value "b=c", and an argument with no '=' gets an
                    // empty value.
                    List<VeraUICommandParameter> parameters = args.Skip(4).Select(a => a.Split(new char[] { '=' }, 2)).Select(p => new VeraUICommandParameter { Name = p[0], Value = p.Length > 1 ? p[1] : String.Empty }).ToList();
                    ha.RunAction(Int32.Parse(args[1]), args[2], args[3], parameters);
                }

                // A timeout here only prints a message, and the exit code is still 0.
                if (!_changed.WaitOne(TimeSpan.FromSeconds(15)))
                {
                    Console.WriteLine("No state changed.");
                }
            }

            ha.Dispose();
            return 0;
        }

        private static void DataChanged(object sender, HAChangeEventArgs e)
        {
            if (e.ChangeType == HAChangeType.Action)
            {
                Console.WriteLine("Reply: {0}", e.Result);
            }
            else if (e.ChangeType == HAChangeType.BaseStatus)
            {
                _loaded.Set();
            }
            else if (e.ChangeType == HAChangeType.StatusChange && _changesSeen)
            {
                // This is reached only after DeviceChanged has recorded an actual value
                // difference, so a status reply that changed nothing does not end the wait.
                _changed.Set();
            }
        }

        /// <summary>
        /// Prints each state that differs from the one last seen.
        /// </summary>
        private static void DeviceChanged(object sender, HAChangeEventArgs e)
        {
            foreach (State state in e.Device.states)
            {
                // The service is part of the key, so variables with the same name on different
                // services of one device are tracked apart.
                string key = String.Format("{0}/{1}/{2}", e.Device.id, state.service, state.variable);
                string old;
                // The first sighting of a key only stores its value without printing. For example,
                // key 3/SwitchPower1/Status is first stored as "0", and a later "1" prints "0 ->
                // 1".
                if (_values.TryGetValue(key, out old) && old != state.value)
                {
                    Console.WriteLine("Changed: {0} {1} {2} -> {3}", e.Device.name, state.variable, old, state.value);
                    _changesSeen = true;
                }

                // The stored value is overwritten after the comparison, so the next event is
                // compared against this one.
                _values[key] = state.value;
            }
        }
    }
}
