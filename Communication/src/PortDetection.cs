/*
 * Lists the machine's serial ports, giving each port name the caption of a matching WMI Plug and
 * Play device, and reports changes to that list. The constructor stores a first list. After
 * StartWatcher, every WMI device-change event triggers a rescan, and PortsChanged fires only when
 * the new list differs from the stored one. Dispose stops the watcher.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace Communication
{
    public class PortDetectionResult
    {
        public string Value { get; set; }
        public string Title { get; set; }


        /// <summary>
        /// Equality needs both port name and title to match, and SequenceEqual in
        /// HandleDeviceChangeEvent relies on it, so a changed caption counts as a change.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Value.Equals(((PortDetectionResult)obj).Value) && this.Title.Equals(((PortDetectionResult)obj).Title);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }

    /// <summary>
    /// Detects available serial ports and notifies changes if any
    /// </summary>
    public class PortDetector : IDisposable
    {
        public delegate void ChangedEventHandler(List<PortDetectionResult> available);

        public event ChangedEventHandler PortsChanged;
        private IEnumerable<PortDetectionResult> previousPorts = new List<PortDetectionResult>();
        private ManagementEventWatcher watcher;
        private readonly ILogger logger;

        public PortDetector()
        {
            // Seeding here keeps ports already present at construction from being reported as
            // changes on the first device event.
            previousPorts = this.GetAvailablePorts();
        }

        public IEnumerable<PortDetectionResult> GetAvailablePorts()
        {
            using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
            {
                var ports = searcher.Get().Cast<ManagementBaseObject>().ToList();
                return SerialPort.GetPortNames().Select(name =>
                {
                    // Takes the first WMI device whose Caption contains the port name; with no
                    // match, Title stays the bare name, so both Value and Title are COM3.
                    var remote = ports.FirstOrDefault(pp => pp["Caption"].ToString().Contains(name));
                    var title = name;
                    if (remote != null)
                    {
                        title = remote["Caption"].ToString();
                    }
                    return new PortDetectionResult() { Value = name, Title = title };
                });
            }
        }

        /// <summary>
        /// Starts the port watcher that will detect new available ports or ports leaving.
        /// </summary>
        public void StartWatcher()
        {
            WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent");
            // Disposing the old watcher first means repeated calls keep only one active
            // subscription.
            watcher?.Dispose();
            watcher = new ManagementEventWatcher(query);
            watcher.EventArrived += new EventArrivedEventHandler(HandleDeviceChangeEvent);
            watcher.Start();
        }

        private void HandleDeviceChangeEvent(object sender, EventArrivedEventArgs e)
        {
            var available = this.GetAvailablePorts();
            // The comparison goes element by element in order, so the same ports in a different
            // order also raise PortsChanged.
            if (!available.SequenceEqual(previousPorts))
            {
                previousPorts = available;
                this.PortsChanged?.Invoke(available.ToList());
            }
        }

        public void Dispose()
        {
            watcher?.Dispose();
        }
    }

}
