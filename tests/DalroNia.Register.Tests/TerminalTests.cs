/*
 * Drives the Register's Terminal form with simulated devices that are chosen through the shared
 * Properties.Devices settings. Every test body and Dispose run inside ui.Invoke, so the forms, the
 * WhenShown timers and any modal loops all live on one thread. A dialog that a call will show
 * modally is answered by a WhenShown timer set up before that call. Private fields and methods of
 * the forms are reached by reflection. The constructor clears the device names, and Dispose closes
 * the terminal, releases the devices and clears the logged-in user.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DalroNia.Register.DeviceSupport;
using DalroNia.Register.Support;
using Microsoft.PointOfService;
using Xunit;
using PowerState = Microsoft.PointOfService.PowerState;

namespace DalroNia.Register.Tests
{
    /// <summary>
    /// The Register's main window, with the simulated devices, on the test's X display.
    /// </summary>
    public class TerminalTests : IDisposable
    {
        /// <summary>
        /// The test's windows run on a thread with a message loop, for the modal dialogs.
        /// </summary>
        private class UiThread : STAThread
        {
        }

        /// <summary>
        /// Test bodies and cleanup are passed to this thread's Invoke so that the windows and their
        /// message loop stay on it.
        /// </summary>
        private readonly UiThread ui = new UiThread();
        /// <summary>
        /// Set only by StartTerminal, so it stays null in a test that never starts one; Dispose
        /// therefore uses ?.
        /// </summary>
        private Terminal terminal;

        public TerminalTests()
        {
            // The settings object is shared, so names left by an earlier test would otherwise
            // carry over; empty names mean no device is configured.
            SetDevices("", "", "", "");
        }

        /// <summary>
        /// The Terminal as the program makes it, except that closing it does not end the test
        /// runner's windows with Application.Exit.
        /// </summary>
        private void StartTerminal()
        {
            terminal = new Terminal(Guid.NewGuid());
            // Delegate.CreateDelegate builds a delegate to the form's private Terminal_FormClosed.
            // Removing it works because delegates for the same method and target compare equal.
            terminal.FormClosed -= (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), terminal, "Terminal_FormClosed");
        }

        public void Dispose()
        {
            // Cleanup runs on the UI thread because the terminal form belongs to that thread.
            ui.Invoke(new Action(() =>
            {
                terminal?.Close();
                PosDeviceManager.ReleaseDevices();
                UserInfo.Clear();
            }));
        }

        private static void SetDevices(string printer, string printer2, string cashDrawer, string lineDisplay)
        {
            var devices = Properties.Devices.Default;
            devices.DefaultPrinterName = printer;
            devices.Printer2_Name = printer2;
            // The description is set to the same name as the device.
            devices.Printer2_Description = printer2;
            devices.DefaultCashDrawerName = cashDrawer;
            devices.DefaultLineDisplayName = lineDisplay;
        }

        private static void SetAllDevices()
        {
            SetDevices("SimulatedPrinter1", "SimulatedPrinter2", "SimulatedCashDrawer", "SimulatedLineDisplay");
        }

        private static T Field<T>(object form, string name)
        {
            // Reads a private instance field by its name. GetField gives null for a misspelled
            // name, so that fails here with a NullReferenceException, and a wrong T fails the
            // cast.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private string Label(string name)
        {
            return Field<ToolStripStatusLabel>(terminal, name).Text;
        }

        /// <summary>
        /// Acts on the first open form that fits, once a modal loop is running.
        /// </summary>
        private static void WhenShown(Func<Form, bool> fits, Action<Form> act)
        {
            // This is the Windows Forms Timer, whose Tick runs on this thread only while a message
            // loop runs. A modal ShowDialog started after this call supplies that loop, which is
            // why WhenShown must come before the call that shows the dialog.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Visible && fits(o));
                if (form != null)
                {
                    // The timer is disposed before acting, so later ticks cannot act on the same
                    // form again, and act can register its own WhenShown.
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        private static void Click(Control parent, string text)
        {
            // Looks at the parent's children and their direct children only, which reaches buttons
            // placed in a panel one level down.
            parent.Controls.Cast<Control>().SelectMany(o => new[] { o }.Concat(o.Controls.Cast<Control>()))
                .OfType<Button>().First(o => o.Text == text).PerformClick();
        }

        [Fact]
        public void Start_OpensTheConfiguredDevices_AndShowsThemOnline()
        {
            ui.Invoke(new Action(() =>
            {
                SetAllDevices();
                StartTerminal();

                Assert.Equal("Online", Label("lblStatus_Printer"));
                Assert.Equal("Online", Label("lblPrinter2_Status"));
                Assert.Equal("Online", Label("lblStatus_CashDrawer"));
                Assert.Equal("Online", Label("lblStatus_PoleDisplay"));
                // The second configured printer is kept under the secondary tag.
                Assert.Equal("SimulatedPrinter2", PosDeviceManager.GetActiveDevice<PosPrinter>("POS_PRINTER_SECONDARY").DeviceName);
            }));
        }

        [Fact]
        public void Start_WithAMissingDevice_ShowsTheFailureBox_AndContinuesWithTheOthers()
        {
            ui.Invoke(new Action(() =>
            {
                SetDevices("NoSuchPrinter", "", "SimulatedCashDrawer", "");
                string caption = null;
                // The first visible form that is not the Terminal is the failure box, and clicking
                // Continue lets the start go on with the other devices.
                WhenShown(o => !(o is Terminal), form =>
                {
                    caption = form.Text;
                    Click(form, "Continue");
                });
                StartTerminal();

                Assert.Equal("Initialize Devices Failed", caption);
                Assert.Null(PosDeviceManager.GetActiveDevice<PosPrinter>());
                Assert.Equal("Online", Label("lblStatus_CashDrawer"));
            }));
        }

        [Fact]
        public void Start_RefusesOnePrinterAsBothPrinters_UntilSettingsPartThem()
        {
            ui.Invoke(new Action(() =>
            {
                SetDevices("SimulatedPrinter1", "SimulatedPrinter1", "", "");
                string caption = null;
                // The outer timer skips Preferences and answers the conflict message. It sets up
                // the inner timer before clicking OK, so the Preferences dialog that opens after
                // OK finds a timer waiting for it.
                WhenShown(o => !(o is Preferences), message =>
                {
                    caption = message.Text;
                    WhenShown(o => o is Preferences, form =>
                    {
                        // Entry 0 leaves no second printer, which the assertion on Printer2_Name
                        // below confirms.
                        Field<ComboBox>(form, "cmbPrinter2").SelectedIndex = 0;
                        Click(form, "Save");
                    });
                    Click(message, "OK");
                });
                StartTerminal();

                Assert.Equal("Device conflict", caption);
                Assert.Equal("", Properties.Devices.Default.Printer2_Name);
                Assert.Equal("Online", Label("lblStatus_Printer"));
            }));
        }

        [Fact]
        public void StatusUpdates_ChangeThePrintersLabel()
        {
            ui.Invoke(new Action(() =>
            {
                SetAllDevices();
                StartTerminal();
                var printer = (SimulatedPosPrinter)PosDeviceManager.GetActiveDevice<PosPrinter>("POS_PRINTER_SECONDARY");

                // Activation enabled CartridgeNotify, so this raises a status that the secondary
                // printer's label shows. Each later update replaces that label, while the primary
                // printer's label stays Online.
                printer.SetCartridge(PrinterCartridgeStates.NearEnd);
                Assert.Equal("Cartridge near empty", Label("lblPrinter2_Status"));
                printer.SetPaper(true, false);
                Assert.Equal("Paper empty", Label("lblPrinter2_Status"));
                printer.SetPaper(false, true);
                Assert.Equal("Paper near end", Label("lblPrinter2_Status"));
                printer.SetPowerState(PowerState.Offline);
                // Going offline keeps the last paper status in parentheses, and OffOffline then
                // replaces the whole text with "Offline".
                Assert.Equal("Inaccessible (Paper near end)", Label("lblPrinter2_Status"));
                printer.SetPowerState(PowerState.OffOffline);
                Assert.Equal("Offline", Label("lblPrinter2_Status"));
                Assert.Equal("Online", Label("lblStatus_Printer"));
            }));
        }

        [Fact]
        public void FirstStart_OpensSettings_WhoseSaveActivatesTheDevices_AndNamesTheStation()
        {
            ui.Invoke(new Action(() =>
            {
                // With no devices configured, the first start opens the settings dialog. Entry 1
                // of each list is the first device, which the printer assertion below shows is
                // SimulatedPrinter1.
                WhenShown(o => o is Preferences, form =>
                {
                    foreach (string name in new[] { "cmbPrinter", "cmbCashDrawer", "cmbLineDisplay" })
                        Field<ComboBox>(form, name).SelectedIndex = 1;
                    Field<TextBox>(form, "txtStationName").Text = "Lane 3";
                    Click(form, "Save");
                });
                StartTerminal();
                terminal.Show();

                Assert.Equal("Lane 3", terminal.Text);
                Assert.Equal("SimulatedPrinter1", Properties.Devices.Default.DefaultPrinterName);
                Assert.Equal("", Properties.Devices.Default.Printer2_Name);
                Assert.Equal("Online", Label("lblStatus_Printer"));
                Assert.Equal("Online", Label("lblStatus_PoleDisplay"));
                Assert.Null(PosDeviceManager.GetActiveDevice<PosPrinter>("POS_PRINTER_SECONDARY"));
                // The button shows "Settings" once devices are configured, and "*Settings" when
                // none are, as the next two tests show.
                Assert.Equal("Settings", Field<ToolStripButton>(terminal, "btnPreferences").Text);
            }));
        }

        [Fact]
        public void FirstStart_CancelledSettings_ChangeNothing_AndTheButtonAsksForDevices()
        {
            ui.Invoke(new Action(() =>
            {
                WhenShown(o => o is Preferences, form => Click(form, "Cancel"));
                StartTerminal();
                terminal.Show();

                Assert.Equal("", Properties.Devices.Default.DefaultPrinterName);
                Assert.Null(PosDeviceManager.GetActiveDevice<PosPrinter>());
                Assert.Equal("*Settings", Field<ToolStripButton>(terminal, "btnPreferences").Text);
            }));
        }

        [Fact]
        public void SettingsButton_OpensTheDialog_WhoseSaveWithNoDevicesReleasesThem()
        {
            ui.Invoke(new Action(() =>
            {
                SetAllDevices();
                StartTerminal();
                terminal.Show();
                Field<ToolStripButton>(terminal, "btnPreferences").PerformClick();
                var form = Application.OpenForms.OfType<Preferences>().Single();
                foreach (string name in new[] { "cmbPrinter", "cmbPrinter2", "cmbCashDrawer", "cmbLineDisplay" })
                    Field<ComboBox>(form, name).SelectedIndex = 0;
                Click(form, "Save");

                Assert.Null(PosDeviceManager.GetActiveDevice<CashDrawer>());
                Assert.Null(PosDeviceManager.GetActiveDevice<PosPrinter>("POS_PRINTER_SECONDARY"));
                Assert.Equal("", Properties.Devices.Default.Printer2_Description);
                Assert.Equal("*Settings", Field<ToolStripButton>(terminal, "btnPreferences").Text);
            }));
        }

        [Fact]
        public void CloseTab_ClosesAnOpenedTab_ButNeverTheMainOne()
        {
            ui.Invoke(new Action(() =>
            {
                SetAllDevices();
                StartTerminal();
                var tabs = Field<TabControl>(terminal, "browserTabs");
                var closeTab = Field<ToolStripMenuItem>(terminal, "closeTabToolStripMenuItem");
                // The added tab sits at index 1, after the main tab. Closing it leaves one tab,
                // and a second click on the remaining main tab brings up a message box that must
                // be answered.
                tabs.TabPages.Add("Receipt");
                tabs.SelectedIndex = 1;
                closeTab.PerformClick();
                Assert.Equal(1, tabs.TabCount);

                bool refused = false;
                WhenShown(o => o != terminal, message =>
                {
                    refused = true;
                    Click(message, "OK");
                });
                closeTab.PerformClick();
                Assert.True(refused);
                Assert.Equal(1, tabs.TabCount);
            }));
        }

        [Fact]
        public void DrawerButton_FollowsTheLoggedInUsersRoleOrType_UntilLogOut()
        {
            ui.Invoke(new Action(() =>
            {
                SetAllDevices();
                StartTerminal();
                // After each UserInfo.Set, the private method is called directly so the drawer
                // button reflects the new user.
                var setDrawerEnabledStatus = typeof(Terminal).GetMethod("SetDrawerEnabledStatus", BindingFlags.NonPublic | BindingFlags.Instance);
                var drawerButton = Field<ToolStripButton>(terminal, "btnOpenCashDrawer");
                Func<string, bool> enabledFor = island =>
                {
                    var xmlDoc = new XmlDocument();
                    // The XML elements are wrapped in a root element so that UserInfo.Set gets a
                    // single document.
                    xmlDoc.LoadXml("<root>" + island + "</root>");
                    UserInfo.Set(xmlDoc);
                    setDrawerEnabledStatus.Invoke(terminal, null);
                    return drawerButton.Enabled;
                };

                // A Clerk type enables the button and type None does not. The cash drawer role
                // enables it without any type, and a user who is not logged in is refused even as
                // Manager.
                Assert.True(enabledFor("<UserName>ann</UserName><IsLoggedIn>true</IsLoggedIn><UserType>Clerk</UserType>"));
                Assert.Equal("ann", UserInfo.Current.UserName);
                Assert.False(enabledFor("<UserName>bob</UserName><IsLoggedIn>true</IsLoggedIn><UserType>None</UserType>"));
                Assert.True(enabledFor("<UserName>bob</UserName><IsLoggedIn>true</IsLoggedIn><Roles><Role>IXRORIO Register: Open Cash Drawer Without Sale</Role></Roles>"));
                Assert.False(enabledFor("<UserName>ann</UserName><IsLoggedIn>false</IsLoggedIn><UserType>Manager</UserType>"));

                PosDeviceManager.ReleasePosDevice("CashDrawer");
                // With the drawer released, even a logged-in Manager does not get the button.
                Assert.False(enabledFor("<UserName>ann</UserName><IsLoggedIn>true</IsLoggedIn><UserType>Manager</UserType>"));

                Field<ToolStripButton>(terminal, "btnLogOut").PerformClick();
                Assert.Null(UserInfo.Current);
            }));
        }

        [Fact]
        public void ScriptApi_DrivesTheActiveLineDisplay_WithOneHelper()
        {
            ui.Invoke(new Action(() =>
            {
                // No terminal has started yet and the previous test released its devices, so there
                // is no line display helper.
                Assert.Null(TerminalApi.Instance.GetLineDisplay());
                SetAllDevices();
                StartTerminal();

                var helper = TerminalApi.Instance.GetLineDisplay();
                helper.DisplaySimpleLine(1, "Total 9.99", "right");
                Assert.Same(helper, TerminalApi.Instance.GetLineDisplay());
                // The 10-character text gets 10 spaces in front to fill the 20 columns of row 1 in
                // window 0.
                Assert.Equal("          Total 9.99", ((SimulatedLineDisplay)PosDeviceManager.GetActiveDevice<LineDisplay>()).GetText(0, 1));
            }));
        }

        [Fact]
        public void ClosingTheWindow_ReleasesTheDevices()
        {
            ui.Invoke(new Action(() =>
            {
                SetAllDevices();
                StartTerminal();
                terminal.Show();
                var drawer = PosDeviceManager.GetActiveDevice<CashDrawer>();

                terminal.Close();
                // Closing the form releases the devices even with Terminal_FormClosed detached,
                // and the drawer instance itself ends up closed.
                Assert.Null(PosDeviceManager.GetActiveDevice<CashDrawer>());
                Assert.Equal(ControlState.Closed, drawer.State);
            }));
        }
    }
}
