// Stand-in for Microsoft.PointOfService (POS for .NET): the explorer that lists the devices and
// makes their instances. The devices it knows are the simulated ones.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.PointOfService
{
    public class DeviceInfo
    {
        private readonly Func<PosCommon> create;

        internal DeviceInfo(string type, string serviceObjectName, string description, Func<PosCommon> create)
        {
            Type = type;
            ServiceObjectName = serviceObjectName;
            Description = description;
            this.create = create;
        }

        public string Type { get; }
        public string ServiceObjectName { get; }
        public string Description { get; }

        public bool IsDeviceInfoOf(PosCommon device)
        {
            return device.Info == this;
        }

        internal PosCommon CreateInstance()
        {
            PosCommon device = create();
            device.Info = this;
            return device;
        }
    }

    public class DeviceCollection : ReadOnlyCollection<DeviceInfo>
    {
        internal DeviceCollection(IList<DeviceInfo> devices) : base(devices)
        {
        }
    }

    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceInfo Device { get; set; }
    }

    public delegate void DeviceChangedEventHandler(object sender, DeviceChangedEventArgs e);

    public class PosExplorer
    {
        /// <summary>
        /// The real PosExplorer builds its list from the service objects installed on the machine.
        /// This one knows only these five fixed entries, and every CreateInstance call builds a new
        /// simulated object.
        /// </summary>
        private static readonly DeviceInfo[] devices =
        {
            new DeviceInfo("PosPrinter", "SimulatedPrinter1", "Simulated receipt printer 1", () => new SimulatedPosPrinter()),
            new DeviceInfo("PosPrinter", "SimulatedPrinter2", "Simulated receipt printer 2", () => new SimulatedPosPrinter()),
            new DeviceInfo("CashDrawer", "SimulatedCashDrawer", "Simulated cash drawer", () => new SimulatedCashDrawer()),
            new DeviceInfo("LineDisplay", "SimulatedLineDisplay", "Simulated line display", () => new SimulatedLineDisplay()),
            new DeviceInfo("LineDisplay", "SimulatedLineDisplay16", "Simulated 16-column line display", () => new SimulatedLineDisplay(16)),
        };

        /// <summary>
        /// The simulated devices are never plugged in or out, so these are never raised.
        /// </summary>
        public event DeviceChangedEventHandler DeviceAddedEvent;
        public event DeviceChangedEventHandler DeviceRemovedEvent;

        public DeviceCollection GetDevices(string type)
        {
            return new DeviceCollection(devices.Where(o => o.Type == type).ToList());
        }

        public object CreateInstance(DeviceInfo device)
        {
            return device.CreateInstance();
        }
    }
}
