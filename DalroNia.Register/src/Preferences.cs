/*
 * Lets the user pick the receipt printers, cash drawer and line display from the POS devices found
 * for each type, and set the station name. The constructor fills each combo box and selects the
 * device whose service object name was saved in Devices. Save writes the choices back and stores
 * the name through TerminalSettings. It then releases every device and activates each chosen one,
 * reporting a failure without stopping the others. Each box's items are tied to its Tag list:
 * entry 0 is "(none)" and entry i is the list's device i-1.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.PointOfService;
using DalroNia.Register.DeviceSupport;
using log4net;

namespace DalroNia.Register
{
    /// <summary>
    /// The Settings dialog: the station's devices and name.
    /// </summary>
    public partial class Preferences : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Preferences()
        {
            InitializeComponent();
            var devices = Properties.Devices.Default;
            // Both printer boxes list the same PosPrinter devices; the second printer is told
            // apart only by the tag it is activated with.
            FillDevices(cmbPrinter, "PosPrinter", devices.DefaultPrinterName);
            FillDevices(cmbPrinter2, "PosPrinter", devices.Printer2_Name);
            FillDevices(cmbCashDrawer, "CashDrawer", devices.DefaultCashDrawerName);
            FillDevices(cmbLineDisplay, "LineDisplay", devices.DefaultLineDisplayName);
            txtStationName.Text = TerminalSettings.Instance.StationName;
        }

        /// <summary>
        /// The first choice is no device; the list of the others is kept in the box's Tag.
        /// </summary>
        private static void FillDevices(ComboBox comboBox, string deviceType, string selectedName)
        {
            var available = PosDeviceManager.GetAvailableDevices(deviceType);
            // SelectedDevice maps an index back to a DeviceInfo through this list, so the items
            // must be added in the list's order, as below.
            comboBox.Tag = available;
            comboBox.Items.Add("(none)");
            // The box stays on "(none)" unless a device matches the saved name; if several match,
            // the last one is selected.
            comboBox.SelectedIndex = 0;
            foreach (DeviceInfo device in available)
            {
                comboBox.Items.Add(device.Description);
                if (device.ServiceObjectName == selectedName)
                {
                    comboBox.SelectedIndex = comboBox.Items.Count - 1;
                }
            }
        }

        private static DeviceInfo SelectedDevice(ComboBox comboBox)
        {
            // Index 0 ("(none)") and -1 (nothing selected) give null; index 2 gives the list's
            // element 1. The cast expects GetAvailableDevices to have returned a List<DeviceInfo>.
            return comboBox.SelectedIndex < 1 ? null : ((List<DeviceInfo>)comboBox.Tag)[comboBox.SelectedIndex - 1];
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            DeviceInfo printer = SelectedDevice(cmbPrinter);
            DeviceInfo printer2 = SelectedDevice(cmbPrinter2);
            DeviceInfo cashDrawer = SelectedDevice(cmbCashDrawer);
            DeviceInfo lineDisplay = SelectedDevice(cmbLineDisplay);

            var devices = Properties.Devices.Default;
            // No device is saved as an empty name, which the constructor later shows as "(none)"
            // unless some device has that name.
            devices.DefaultPrinterName = printer?.ServiceObjectName ?? "";
            devices.Printer2_Name = printer2?.ServiceObjectName ?? "";
            // Only printer #2 also keeps its description.
            devices.Printer2_Description = printer2?.Description ?? "";
            devices.DefaultCashDrawerName = cashDrawer?.ServiceObjectName ?? "";
            devices.DefaultLineDisplayName = lineDisplay?.ServiceObjectName ?? "";
            devices.Save();
            TerminalSettings.Instance.StationName = txtStationName.Text;

            // All are let go first, so a device can move from one place to another.
            PosDeviceManager.ReleaseDevices();
            // Each device is activated in turn; one that fails shows a message and the later ones
            // are still tried.
            ActivateDevice("PosPrinter", printer, string.Empty);
            // Printer #2 is the only device set with a nonempty tag, POS_PRINTER_SECONDARY.
            ActivateDevice("PosPrinter", printer2, "POS_PRINTER_SECONDARY");
            ActivateDevice("CashDrawer", cashDrawer, string.Empty);
            ActivateDevice("LineDisplay", lineDisplay, string.Empty);

            // The dialog closes with OK even when a device could not be activated; the settings
            // are already saved.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ActivateDevice(string deviceType, DeviceInfo device, string tag)
        {
            if (device == null)
            {
                return;
            }
            try
            {
                PosDeviceManager.SetActiveDevice(deviceType, device, tag);
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message in a
                // box owned by this dialog.
                log.Error("Could not set the device " + device.Description, ex);
                MessageBox.Show(this, "Could not set the device " + device.Description + ":" + Environment.NewLine + ex.Message, "Device error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
