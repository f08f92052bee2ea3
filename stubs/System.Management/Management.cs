// Stand-in for Windows' WMI (System.Management), which only Windows has: only the types and
// members that Detector and PortDetector call. Its searcher answers the serial-port query with the
// serial devices under /sys/class/tty, and its watcher reports a tty appearing in or leaving /dev.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        /// <summary>
        /// The device class of serial ports, which the serial-port query asks for.
        /// </summary>
        private const string PortsClass = "{4d36e978-e325-11ce-bfc1-08002be10318}";
        private const string TtyClass = "/sys/class/tty";

        private readonly string query;

        /// <summary>
        /// scope is ignored and query is only searched for the serial-port class GUID, whereas
        /// System.Management runs the WQL query in that namespace.
        /// </summary>
        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        public IEnumerable<ManagementObject> Get()
        {
            if (!query.Contains(PortsClass, StringComparison.OrdinalIgnoreCase) || !Directory.Exists(TtyClass))
                return new List<ManagementObject>();
            return Directory.GetDirectories(TtyClass)
                .Where(tty => Directory.Exists(Path.Combine(tty, "device")))
                .Select(Device)
                .ToList();
        }

        private static ManagementObject Device(string tty)
        {
            var name = Path.GetFileName(tty);
            var device = Real(Path.Combine(Real(tty), "device"));
            var driver = Path.GetFileName(new FileInfo(Path.Combine(device, "driver")).LinkTarget) ?? "serial";
            var usb = new DirectoryInfo(device);
            while (usb != null && !File.Exists(Path.Combine(usb.FullName, "idVendor")))
                usb = usb.Parent;

            var deviceId = usb == null ? device
                : $"USB\\VID_{Read(usb, "idVendor").ToUpperInvariant()}&PID_{Read(usb, "idProduct").ToUpperInvariant()}\\{Read(usb, "serial") ?? usb.Name}";
            return new ManagementObject(new Dictionary<string, object> { ["Caption"] = $"{driver} (/dev/{name})", ["DeviceID"] = deviceId }, usb == null ? null : Read(usb, "product"));
        }

        private static string Real(string path)
        {
            var info = new DirectoryInfo(path);
            return info.ResolveLinkTarget(true)?.FullName ?? info.FullName;
        }

        private static string Read(DirectoryInfo dir, string file)
        {
            var path = Path.Combine(dir.FullName, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        public ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// A name that is not a property throws KeyNotFoundException here; System.Management throws
        /// ManagementException.
        /// </summary>
        public object this[string propertyName] => properties[propertyName];

        public IEnumerable<PropertyData> Properties => properties.Select(p => new PropertyData(p.Key, p.Value));
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly string busReportedDeviceDesc;

        public ManagementObject(Dictionary<string, object> properties, string busReportedDeviceDesc) : base(properties)
        {
            this.busReportedDeviceDesc = busReportedDeviceDesc;
        }

        /// <summary>
        /// GetDeviceProperties puts the asked-for device properties in the second argument: here
        /// DEVPKEY_Device_BusReportedDeviceDesc, the USB product name, where there is one.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            // methodName and args[0] are not read and 0 is returned for any call, where
            // System.Management invokes the named WMI method.
            args[1] = busReportedDeviceDesc != null
                ? new[] { new ManagementBaseObject(new Dictionary<string, object> { ["Data"] = busReportedDeviceDesc }) }
                : new ManagementBaseObject[0];
            return 0u;
        }
    }

    public class PropertyData
    {
        public PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
        {
        }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raises EventArrived when a tty appears in or leaves /dev.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        private readonly FileSystemWatcher watcher = new FileSystemWatcher("/dev", "tty*");

        /// <summary>
        /// The query is ignored: any tty created or deleted in /dev raises EventArrived, whereas
        /// WMI delivers the events the query selects.
        /// </summary>
        public ManagementEventWatcher(WqlEventQuery query)
        {
            watcher.Created += (sender, e) => EventArrived?.Invoke(this, new EventArrivedEventArgs());
            watcher.Deleted += (sender, e) => EventArrived?.Invoke(this, new EventArrivedEventArgs());
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            watcher.EnableRaisingEvents = true;
        }

        public void Dispose()
        {
            watcher.Dispose();
        }
    }
}
