/*
 * Finds serial ports through WMI, picks out one adapter by its device ID or bus-reported
 * description, and reports changes to subscribers. GetAvailablePorts is the single query used in
 * two places. The constructor uses it to record the last-seen state, and the device-change handler
 * compares each new query against that state and raises PortsChanged only when something differs.
 * No events arrive until StartWatcher is called, and Dispose stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace SerialPortUtils
{
    public class Detector : IDisposable
    {
        private ManagementEventWatcher watcher = null;

        private DetectionResult previousZensaniaPort;
        /// <summary>
        /// This holds the lazy sequence returned by GetAvailablePorts, so each comparison re-runs
        /// the description lookup over the captured WMI results.
        /// </summary>
        private IEnumerable<DetectionResult> previousPorts = new List<DetectionResult>();

        public delegate void ChangedEventHandler(DetectionResult ZensaniaAdapter, List<DetectionResult> OtherPorts);
        public event ChangedEventHandler PortsChanged;

        public Detector()
        {
            var init = GetAvailablePorts();
            previousZensaniaPort = init.ZensaniaAdapter;
            previousPorts = init.OtherPorts;
        }

        public static (DetectionResult ZensaniaAdapter, IEnumerable<DetectionResult> OtherPorts) GetAvailablePorts()
        {
            using (ManagementObjectSearcher serialPorts = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
            {
                var data = serialPorts.Get().Cast<ManagementObject>().ToList();
                var portNames = SerialPort.GetPortNames();

                DetectionResult zensaniaAdapter = GetZensaniaAdapterOrNull(data, portNames);

                // Every port name is listed here, including the adapter's own port, which takes
                // the adapter description. The sequence is deferred, so nothing is built until a
                // caller enumerates it.
                var otherPorts = portNames.Select(name => 
                {
                    // Captions usually end with the port name in brackets, for example "USB Serial
                    // Port (COM3)", so COM1 does not match the caption of COM12.
                    ManagementObject port = data.FirstOrDefault(pp => pp["Caption"].ToString().Contains($"({name})"));

                    // Falls back to the bare name, so a COM5 with no matching caption gets the
                    // description COM5.
                    var desc = name == zensaniaAdapter?.Port ? zensaniaAdapter.Description : port?["Caption"].ToString() ?? name;

                    return new DetectionResult(name, desc);
                });

                return (zensaniaAdapter, otherPorts);
            }
        }

        private static DetectionResult GetZensaniaAdapterOrNull(IEnumerable<ManagementObject> data, IEnumerable<string> portNames)
        {
            // Matches vendor 10C4 together with either product EA63 or a bus-reported description
            // of "ZENSANIA-USB".
            var zensaniaAdapterCaption = (string)data.FirstOrDefault(p => p["DeviceID"].ToString().Contains("VID_10C4") && (p["DeviceID"].ToString().Contains("PID_EA63") || GetBusReportedDeviceDesc(p) == "ZENSANIA-USB"))?["Caption"];
            // For a caption ending in "(COM3)" with port names COM1 and COM3, only COM3 matches. A
            // missing caption yields no name.
            var zensaniaAdapterName = portNames.FirstOrDefault(n => zensaniaAdapterCaption?.Contains($"({n})") ?? false);
            var zensaniaAdapterDesc = $"ZENSANIA Adapter ({zensaniaAdapterName})";

            // Returns null when the adapter is absent or none of the port names appear in brackets
            // in its caption.
            return zensaniaAdapterName != null ? new DetectionResult(zensaniaAdapterName, zensaniaAdapterDesc) : null;
        }

        private static string GetBusReportedDeviceDesc(ManagementObject mo)
        {
            // Any failure is swallowed and returns null, so a device that cannot report the
            // description simply fails that match.
            try
            {
                object[] parameters = new object[]
                {
                    new string[]{"DEVPKEY_Device_BusReportedDeviceDesc"},
                    null
                };
                // The second parameter is an output slot that the WMI method fills with property
                // objects, which are read back from the same array below.
                mo.InvokeMethod("GetDeviceProperties", parameters);
                var result = (ManagementBaseObject[])parameters[1];

                if (result.Length > 0)
                {
                    var value = result[0].Properties.OfType<PropertyData>().FirstOrDefault(p => p.Name == "Data")?.Value as string;

                    if (value != null) return value;
                }
            }
            catch { }

            return null;
        }

        public void StartWatcher()
        {
            WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent");
            // Disposing first keeps a repeated start from leaving an earlier watcher running.
            DisposeWatcher();
            watcher = new ManagementEventWatcher(query);
            watcher.EventArrived += new EventArrivedEventHandler(HandleDeviceChangeEvent);
            watcher.Start();
        }

        private void HandleDeviceChangeEvent(object sender, EventArrivedEventArgs e)
        {
            var ports = GetAvailablePorts();

            // object.Equals handles a null adapter on either side. SequenceEqual is
            // order-sensitive and uses DetectionResult.Equals for each pair.
            if (!Equals(previousZensaniaPort, ports.ZensaniaAdapter) || !ports.OtherPorts.SequenceEqual(previousPorts))
            {
                previousZensaniaPort = ports.ZensaniaAdapter;
                previousPorts = ports.OtherPorts;

                // Subscribers get a materialized list rather than the deferred sequence.
                PortsChanged?.Invoke(ports.ZensaniaAdapter, ports.OtherPorts.ToList());
            }
        }

        private void DisposeWatcher()
        {
            if (watcher != null)
            {
                // Detaching before disposing stops further events from reaching the handler.
                watcher.EventArrived -= new EventArrivedEventHandler(HandleDeviceChangeEvent);
                watcher.Dispose();
            }
        }

        public void Dispose()
        {
            DisposeWatcher();
        }
    }
}
