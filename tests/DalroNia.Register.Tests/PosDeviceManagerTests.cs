/*
 * Tests PosDeviceManager's static registry of active devices using the simulated devices. Each
 * test records every ActiveDeviceStatusChanged call as a (device, tag, state) entry and checks the
 * entries in order. Dispose unsubscribes and releases all devices, because the manager's state
 * outlives each test instance.
 */
using System;
using System.Collections.Generic;
using DalroNia.Register.DeviceSupport;
using DalroNia.Register.Support;
using Microsoft.PointOfService;
using Xunit;

namespace DalroNia.Register.Tests
{
    /// <summary>
    /// PosDeviceManager through the simulated devices of the POS for .NET stand-in.
    /// </summary>
    public class PosDeviceManagerTests : IDisposable
    {
        /// <summary>
        /// The tag under which the second printer is kept; the Terminal tests look it up with the
        /// same string.
        /// </summary>
        private const string Secondary = "POS_PRINTER_SECONDARY";
        private readonly List<Tuple<PosCommon, string, Enum>> changes = new List<Tuple<PosCommon, string, Enum>>();

        public PosDeviceManagerTests()
        {
            // The event is static, so Dispose must remove this handler, or earlier test instances
            // would keep collecting changes.
            PosDeviceManager.ActiveDeviceStatusChanged += OnChanged;
        }

        public void Dispose()
        {
            PosDeviceManager.ActiveDeviceStatusChanged -= OnChanged;
            PosDeviceManager.ReleaseDevices();
        }

        private void OnChanged(PosCommon device, string tag, Enum state)
        {
            changes.Add(Tuple.Create(device, tag, state));
        }

        [Fact]
        public void SetActiveDevice_KeepsOneDeviceOfEachTypePerTag_AndReplacingReleasesTheOldOne()
        {
            PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter1");
            PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter2", Secondary);
            PosDeviceManager.SetActiveDevice("CashDrawer", "SimulatedCashDrawer");

            var first = PosDeviceManager.GetActiveDevice<PosPrinter>();
            var second = PosDeviceManager.GetActiveDevice<PosPrinter>(Secondary);
            Assert.Equal("SimulatedPrinter1", first.DeviceName);
            Assert.Equal("SimulatedPrinter2", second.DeviceName);
            Assert.True(first.Claimed && first.DeviceEnabled && second.DeviceEnabled);
            // Activation turns CartridgeNotify on, which the simulated printer needs before
            // SetCartridge raises any status.
            Assert.Equal(PrinterCartridgeNotify.Enabled, first.CartridgeNotify);
            Assert.Same(PosDeviceManager.GetActiveDevice<CashDrawer>(), PosDeviceManager.GetActiveDevice("CashDrawer"));
            Assert.Null(PosDeviceManager.GetActiveDevice<CashDrawer>(Secondary));
            // Each SetActiveDevice reports one change under the device's tag, with a null state.
            // The default tag is the empty string.
            Assert.Equal(new[] { "", Secondary, "" }, changes.ConvertAll(o => o.Item2));
            Assert.All(changes, o => Assert.Null(o.Item3));

            // The same printer again: the old instance lets go of it first.
            PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter1");
            // Replacing the printer closes the old instance before the new one claims the same
            // printer, so the new one can still be enabled.
            Assert.Equal(ControlState.Closed, first.State);
            Assert.NotSame(first, PosDeviceManager.GetActiveDevice<PosPrinter>());
            Assert.True(PosDeviceManager.GetActiveDevice<PosPrinter>().DeviceEnabled);
        }

        [Fact]
        public void StatusUpdates_AreMappedToTheEnumOfTheDeviceFamily_WithTheDevicesTag()
        {
            PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter2", Secondary);
            PosDeviceManager.SetActiveDevice("CashDrawer", "SimulatedCashDrawer");
            PosDeviceManager.SetActiveDevice("LineDisplay", "SimulatedLineDisplay");
            changes.Clear();

            ((SimulatedPosPrinter)PosDeviceManager.GetActiveDevice<PosPrinter>(Secondary)).SetPaper(true, false);
            PosDeviceManager.GetActiveDevice<CashDrawer>().OpenDrawer();
            PosDeviceManager.GetActiveDevice<LineDisplay>().SetPowerState(PowerState.Off);

            Assert.Equal(PrinterStatus.StatusReceiptEmpty, changes[0].Item3);
            Assert.Equal(Secondary, changes[0].Item2);
            Assert.Equal(CashDrawerStatus.StatusOpen, changes[1].Item3);
            Assert.Equal(PosCommonStatus.StatusPowerOff, changes[2].Item3);
            Assert.Equal("", changes[2].Item2);
        }

        [Fact]
        public void GetDeviceStatusValue_KeepsUnknownCodes_AndGetDescriptionGivesNoneForThem()
        {
            // The expected text is compared exactly, character for character, with the description
            // the manager's enum value carries.
            Assert.Equal("Paper emtpy", PosDeviceManager.GetDeviceStatusValue(typeof(SimulatedPosPrinter), 24).GetDescription());
            Assert.Equal("Power off /offline", PosDeviceManager.GetDeviceStatusValue(typeof(SimulatedLineDisplay), 2004).GetDescription());
            Assert.Null(PosDeviceManager.GetDeviceStatusValue(typeof(SimulatedCashDrawer), 2100).GetDescription());
            // A code that matches no enum value still comes back as an Enum holding 9999. Casting
            // it through object unboxes it to its underlying int.
            Assert.Equal(9999, (int)(object)PosDeviceManager.GetDeviceStatusValue(typeof(SimulatedLineDisplay), 9999));
            Assert.Null(PosDeviceManager.GetDeviceStatusValue(typeof(SimulatedLineDisplay), 9999).GetDescription());
        }

        [Fact]
        public void TestDevice_ChecksAnInactiveDeviceAndReleasesIt_ButKeepsAnActiveOneEnabled()
        {
            var drawer = PosDeviceManager.GetDeviceInfo("CashDrawer", "SimulatedCashDrawer");
            // Testing a device that is not active opens it, reports the health check and releases
            // it again, so afterwards no active device remains for it.
            PosDeviceManager.TestDevice(drawer, out string message);
            Assert.Equal("External health check: OK", message);
            Assert.Null(PosDeviceManager.GetActiveDevice(drawer));

            // Released: it can be claimed again.
            PosDeviceManager.SetActiveDevice("CashDrawer", drawer);
            PosDeviceManager.TestDevice(drawer, out message);
            Assert.True(PosDeviceManager.GetActiveDevice<CashDrawer>().DeviceEnabled);
        }

        [Fact]
        public void SetActiveDevice_Fails_ForAnUnknownDevice_OrOneThatCannotBeClaimed()
        {
            // An unknown service object name gives an ArgumentNullException rather than a POS
            // error.
            Assert.Throws<ArgumentNullException>(() => PosDeviceManager.SetActiveDevice("PosPrinter", "NoSuchPrinter"));

            PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter1");
            // The printer already claimed under the default tag cannot be claimed again. The
            // PosControlException comes wrapped in a plain Exception, the secondary tag stays
            // empty, and the first printer stays enabled.
            var ex = Assert.Throws<Exception>(() => PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter1", Secondary));
            Assert.IsType<PosControlException>(ex.InnerException);
            Assert.Null(PosDeviceManager.GetActiveDevice<PosPrinter>(Secondary));
            Assert.True(PosDeviceManager.GetActiveDevice<PosPrinter>().DeviceEnabled);
        }

        [Fact]
        public void Release_ClosesTheDevices_AndForgetsThem()
        {
            PosDeviceManager.SetActiveDevice("PosPrinter", "SimulatedPrinter1");
            PosDeviceManager.SetActiveDevice("LineDisplay", "SimulatedLineDisplay");
            var printer = PosDeviceManager.GetActiveDevice<PosPrinter>();
            var display = PosDeviceManager.GetActiveDevice<LineDisplay>();

            // Releasing one device type leaves the other active devices in place.
            PosDeviceManager.ReleasePosDevice("PosPrinter");
            Assert.Null(PosDeviceManager.GetActiveDevice<PosPrinter>());
            Assert.Equal(ControlState.Closed, printer.State);
            Assert.NotNull(PosDeviceManager.GetActiveDevice<LineDisplay>());

            PosDeviceManager.ReleaseDevices();
            Assert.Null(PosDeviceManager.GetActiveDevice<LineDisplay>());
            // ReleaseDevices also closes the devices, so the display is no longer claimed.
            Assert.False(display.Claimed);
        }
    }
}
