/*
 * Hosts the register web application in a tabbed browser and connects it to local point-of-service
 * hardware. The constructor builds the controls and subscribes to station-name and device-status
 * events. It then activates the configured devices, or opens the preferences dialog when none are
 * set. Finally it starts a 500 ms timer whose single tick sends the main browser to the
 * registration page with headers describing the station and machine. Every browser, the main one
 * and each pop-up tab, is wired the same way, and each finished page load refreshes the user info
 * that drives the user-name label and the cash-drawer button. Closing the form releases the
 * devices and ends the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using DigitalWebDynamics.Windows.Forms;
using Microsoft.PointOfService;
using Microsoft.SqlServer.MessageBox;
using Microsoft.Win32;
using DalroNia.Register.DeviceSupport;
using DalroNia.Register.Support;
using DalroNia.Register.Utility;
using log4net;
using System.Xml;
using PowerState = Microsoft.PointOfService.PowerState;

namespace DalroNia.Register
{
    public partial class Terminal : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set once by the constructor and sent to the server in the station-ID header built by
        /// GetExtendedHeaders.
        /// </summary>
        private Guid StationID { get; set; }

        private System.Windows.Forms.WebBrowser CurrentWebBrowser
        {
            get
            {
                // Takes the last control on the selected tab and casts it. This holds for the main
                // tab and for pop-up tabs, since each holds one browser. It throws if no tab is
                // selected or if that control is not a WebBrowser.
                return (System.Windows.Forms.WebBrowser)this.browserTabs.SelectedTab.Controls[this.browserTabs.SelectedTab.Controls.Count - 1];
            }
        }

        /// <summary>
        /// Assigned only when InitializeDevices finds no configured devices; it keeps the dialog
        /// shown modally at that point.
        /// </summary>
        internal Preferences PreferencesOnStartup { get; set; }

        /// <summary>
        /// Runs once: the tick handler stops it before doing anything else, so the first navigation
        /// happens a single time.
        /// </summary>
        private Timer delayedLoadTimer;

        /// <summary>
        /// InitializeComponent must run first because everything below touches its controls. The
        /// status handler is subscribed before InitializeDevices so that any device status change
        /// raised while devices are activated already reaches the labels.
        /// </summary>
        public Terminal(Guid stationID) : base()
        {
            InitializeComponent();
            this.Icon = DalroNia.Register.Properties.Resources.pcsterminalicon;
            this.StationID = stationID;

            // Keeps the window title in step with the station name.
            TerminalSettings.Instance.StationNameChanged += Instance_StationNameChanged;

            PosDeviceManager.ActiveDeviceStatusChanged += PosDeviceManager_ActiveDeviceStatusChanged;            
            InitializeDevices();

            // A Windows Forms timer ticks on the UI thread only while a message loop runs, so the
            // first navigation is deferred until after construction, including any modal device
            // dialogs shown above.
            this.delayedLoadTimer = new Timer() { Interval = 500 };
            this.delayedLoadTimer.Tick += delayedLoadTimer_Tick;
            this.delayedLoadTimer.Start();
        }

        private void browserTabs_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the tab strip opens the same close-tab menu as a right-click, at the
            // mouse position.
            contextBrowser.Show(Cursor.Position);
        }

        private void btnClockInClockOut_Click(object sender, EventArgs e)
        {
             // Always navigates the main browser, even when a pop-up tab is selected, and sends
             // none of the extended headers.
             extendedWebBrowser1.Navigate(UtilityClass.BuildUriForApplication("clock.asp").ToString());
            
        }

        private void closeTabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseCurrentTab();
        }

        void delayedLoadTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first turns the repeating timer into a one-shot.
            delayedLoadTimer.Stop();
            string url = UtilityClass.BuildUriForApplication(Properties.General.Default.RegistrationPath).ToString();

            // Events are wired before Navigate so that the first DocumentCompleted, which reads
            // the user info, is handled.
            WireWebBrowserEvents(extendedWebBrowser1);
            var extendedHeaders = GetExtendedHeaders();
            // The extended headers go out only on this first request; the later Navigate calls in
            // this form pass none.
            extendedWebBrowser1.Navigate(url, "", null, extendedHeaders);
            this.extendedWebBrowser1.Visible = true;
        }

        void btnLogOut_Click(object sender, EventArgs e)
        {
            // Clears the local user state at once; the next DocumentCompleted clears and re-reads
            // it from the returned page anyway.
            UserInfo.Clear();
            this.extendedWebBrowser1.Navigate(UtilityClass.BuildUriForApplication("login.asp?logout=1"));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Devices are released before the base Closing logic runs, and so before FormClosed
            // ends the application.
            PosDeviceManager.ReleaseDevices();
            base.OnClosing(e);
        }

        private void btnOpenCashDrawer_Click(object sender, EventArgs e)
        {
            // The server is asked first, and the hardware is touched only when it grants the
            // request.
            WebApiResult<bool> openCashDrawerResult = WebApi.Instance.Security_RequestAndLogOpenDrawer();
            // A failed call means no answer was obtained, so the button stays enabled for a retry.
            if (!openCashDrawerResult.success)
            {
                MessageBox.Show(this, "Unable to open drawer at this time. If the problem persists, restart IXRORIO Register and try again", "Unable to open drawer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A successful call that returns false is treated as an expired session. The button
            // stays disabled until SetDrawerEnabledStatus runs again after a page load or after
            // preferences close.
            if (!openCashDrawerResult.resultValue.Value)
            {
                MessageBox.Show(this, "Unable to open drawer. Your session may have ended and you may need to log in again before proceeding", "Session may be expired", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                log.Warn("Unabled to open drawer at this time, disabling button");
                this.btnOpenCashDrawer.Enabled = false;
                return;
            }

            if (openCashDrawerResult.resultValue.Value)
            {
                try
                {
                    // With no active drawer this yields null, and the null-conditional call does
                    // nothing. Hardware errors are only logged, so the user sees no message.
                    var cashDrawer = PosDeviceManager.GetActiveDevice<CashDrawer>();
                    cashDrawer?.OpenDrawer();
                }
                catch(Exception ex)
                {
                    log.Error("Could not open cash drawer", ex);
                }
            }
        }



        /// <summary>
        /// Picks the status label by device type and tag, builds a message starting from "Online",
        /// and then lets the power state override it. Example: the secondary printer has an empty
        /// cartridge, a near-end paper sensor reporting near end, and power Offline. The cartridge
        /// check gives "Cartridge empty", the paper check replaces it with "Paper near end", and
        /// the power check wraps it, so lblPrinter2_Status shows "Inaccessible (Paper near end)".
        /// </summary>
        void PosDeviceManager_ActiveDeviceStatusChanged(PosCommon device, string tag, Enum state)
        {
            var deviceType = device.GetType();
            
            string status_message = "Online";
            ToolStripStatusLabel toolStripStatusLabel = null;
            if (typeof(PosPrinter).IsAssignableFrom(deviceType))
            {
                // This is the same tag that InitializeDevices passes when it activates printer #2.
                if (tag == "POS_PRINTER_SECONDARY")
                {
                    toolStripStatusLabel = this.lblPrinter2_Status;
                }
                else
                {
                    toolStripStatusLabel = this.lblStatus_Printer;
                }

                PosPrinter receiptPrinter = (PosPrinter)device;

                //Checking cartidge empty, Recipt printer does not have Jounal cartridges
                if (receiptPrinter.RecCartridgeState != Microsoft.PointOfService.PrinterCartridgeStates.Ok && receiptPrinter.RecCartridgeState != Microsoft.PointOfService.PrinterCartridgeStates.Unknown)
                {
                    // Only NearEnd and Empty change the text; any other cartridge state leaves it
                    // at "Online".
                    if (receiptPrinter.RecCartridgeState == PrinterCartridgeStates.NearEnd)
                    {
                        status_message = "Cartridge near empty";
                    }
                    if (receiptPrinter.RecCartridgeState == PrinterCartridgeStates.Empty)
                    {
                        status_message = "Cartridge empty";
                    }
                }

                //checking paper empty
                if (receiptPrinter.CapRecEmptySensor && receiptPrinter.RecEmpty)
                {
                    // The paper checks run after the cartridge checks and win over them. An
                    // empty-paper report wins over near-end, and each report counts only if the
                    // printer has that sensor.
                    status_message = "Paper empty";
                }
                //Checking paper near end
                else if (receiptPrinter.CapRecNearEndSensor && receiptPrinter.RecNearEnd)
                {
                    status_message = "Paper near end";
                }

            }
            else if (typeof(CashDrawer).IsAssignableFrom(deviceType))
            {
                toolStripStatusLabel = lblStatus_CashDrawer;
            }
            else if (typeof(LineDisplay).IsAssignableFrom(deviceType))
            {
                toolStripStatusLabel = lblStatus_PoleDisplay;
            }

            // Devices other than printers, drawers and line displays have no label and are
            // ignored.
            if (toolStripStatusLabel != null)
            {
                // Power is read only from devices that report power and are enabled. Offline keeps
                // the earlier message in brackets, while Off and OffOffline replace it outright.
                if (device.CapPowerReporting != PowerReporting.None && device.DeviceEnabled)
                {
                    if (device.PowerState == PowerState.Offline)
                    {
                        status_message = "Inaccessible (" + status_message + ")";
                    }
                    else if (device.PowerState == PowerState.Off || device.PowerState == PowerState.OffOffline)
                    {
                        status_message = "Offline";
                    }
                }
                
                toolStripStatusLabel.Text = status_message;
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints the main browser, whatever tab is selected.
            extendedWebBrowser1.Print();
        }

        private void btnPreferences_Click(object sender, EventArgs e)
        {
            // Shown modeless, so the terminal stays usable. When it closes, the drawer button and
            // the settings button are re-evaluated against the possibly changed device settings.
            var p = new Preferences();
            p.Show(this);
            p.FormClosed += (s, eventArgs) =>
            {
                SetDrawerEnabledStatus();
                SetSettingsButtonText();
            };
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ((ExtendedWebBrowser)this.browserTabs.SelectedTab.Controls[this.browserTabs.SelectedTab.Controls.Count - 1]).Refresh();
        }

        private void Terminal_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing this form ends the whole application, including any other open windows.
            Application.Exit();
        }

        void Instance_StationNameChanged(string stationName)
        {
            this.Text = stationName;
        }

        #region WebBrowser Events

        private void extendedWebBrowser1_Window_Error(object sender, HtmlElementErrorEventArgs e)
        {

        }

        private void extendedWebBrowser1_DocumentComplete(object sender, DocumentCompleteEventArgs e)
        {
        }

        private void extendedWebBrowser1_ParentNotify(object sender, Message message)
        {
        }

        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
            // Parent is cast to TabPage because every browser here is placed directly in a tab.
            WebBrowser webBrowser = (WebBrowser)sender;
            TabPage theTabPage = (TabPage)webBrowser.Parent;
            // Only the selected tab takes a new title; title changes in other tabs are dropped.
            if (browserTabs.SelectedTab == theTabPage)
            {
                string titleOfPage = "";
                // Webpages can give us an invalid charset and this causes this problem
                // For loading bugs.
                try
                {
                    titleOfPage = webBrowser.DocumentTitle;
                }
                catch
                {
                    titleOfPage = "Loading..";
                }

                theTabPage.Text = titleOfPage;
            }
        }

        private void CurrentWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Every wired browser, pop-ups included, runs this handler, so any completed page load
            // resets the user label and the drawer button.
            Application.UseWaitCursor = false;
            UserInfo.Clear();
            lblUserName.Text = "Not logged in";
            // Looks for an XML data island with id UserInfoXml; pages without one leave the user
            // shown as not logged in.
            HtmlElement htmlElement = ((WebBrowser)sender).Document.GetElementById("UserInfoXml");
            if (htmlElement != null && htmlElement.TagName == "xml")
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    // Wrapping the island in a root element lets content with several top-level
                    // elements parse as one document.
                    xmlDoc.LoadXml("<root>" + htmlElement.InnerHtml + "</root>");
                }
                catch(XmlException ex)
                {
                    log.Error("Error parsing the XML Data island", ex);
                    // On bad XML the drawer button is updated from the just-cleared user info
                    // before returning.
                    SetDrawerEnabledStatus();
                    return;
                }

                UserInfo.Set(xmlDoc);
                if(UserInfo.Current != null && UserInfo.Current.IsLoggedIn)
                {
                    // The label shows a name only for a logged-in user; otherwise it stays "Not
                    // logged in".
                    lblUserName.Text = UserInfo.Current.UserName;
                }
            }

            SetDrawerEnabledStatus();
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {

        }

        private void extendedWebBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // The wait cursor is turned on for the whole application at each navigation and turned
            // off again in CurrentWebBrowser_DocumentCompleted.
            Application.UseWaitCursor = true;
        }

        private void extendedWebBrowser1_NewWindow2(object sender, NewWindow2EventArgs e)
        {
            // The new browser gets the same event wiring and scripting object as the main one, so
            // pop-up pages can also call the terminal API.
            ExtendedWebBrowser ewb2 = new ExtendedWebBrowser();
            ewb2.Dock = DockStyle.Fill;

            WireWebBrowserEvents(ewb2);
            this.browserTabs.TabPages.Add("Loading...");

            // TabPages.Add(string) appends the page, so the last page is the one just created.
            TabPage tp = this.browserTabs.TabPages[this.browserTabs.TabPages.Count - 1];
            tp.Padding = new Padding(0);
            tp.Controls.Add(ewb2);
            browserTabs.SelectedTab = tp;
            this.browserTabs.SelectedTab.ContextMenuStrip = this.contextBrowser;


            // Handing the new browser's Application object back through PPDisp makes the page's
            // new window open inside this tab rather than in a separate browser window.
            e.PPDisp = ewb2.ActiveXInstance.Application;
        }


        private void theNewBrowser_WindowClosing(object sender, EventArgs e)
        {
            // Closes whichever tab is selected, through the same path as the menu, so a close
            // request on the main tab is refused.
            CloseCurrentTab();
        }
        #endregion


        private bool hasAnyDevices()
        {
            // Returns true when at least one device setting is not the empty string. Printer #2 is
            // judged here by its description setting, while InitializeDevices activates it by
            // name.
            return !(Properties.Devices.Default.DefaultPrinterName == "" &&
                Properties.Devices.Default.DefaultLineDisplayName == "" &&
                Properties.Devices.Default.DefaultCashDrawerName == "" &&
                Properties.Devices.Default.Printer2_Description == "");
        }

        void SetSettingsButtonText()
        {
            if (!hasAnyDevices())
            {
                // The red "*Settings" label tells the user that no hardware is configured.
                btnPreferences.Text = "*Settings";
                btnPreferences.ForeColor = Color.Red;
                btnPreferences.ToolTipText = "No hardware devices found.";
            }
            else
            {
                btnPreferences.Text = "Settings";
                btnPreferences.ForeColor = Color.Black;
                btnPreferences.ToolTipText = "Settings";
            }
        }

        private void CloseCurrentTab()
        {
            // Index 0 is the main tab holding extendedWebBrowser1, which the other handlers depend
            // on.
            if (browserTabs.SelectedIndex == 0)
            {
                MessageBox.Show("You cannot close your main tab");
                return;
            }
            this.browserTabs.TabPages.Remove(this.browserTabs.SelectedTab);
        }


        private void InitializeDevices()
        {
            // Without any device settings, the dialog is shown and no device is activated in this
            // call, even if some are chosen in the dialog.
            if (!hasAnyDevices())
            {
                PreferencesOnStartup = new Preferences();
                PreferencesOnStartup.ShowDialog(this);
                return;
            }
            
            // Repeats the dialog until printer #1 is cleared or given a name different from
            // printer #2.
            while(!string.IsNullOrEmpty(Properties.Devices.Default.DefaultPrinterName) && Properties.Devices.Default.DefaultPrinterName == Properties.Devices.Default.Printer2_Name)
            {
                MessageBox.Show("Receipt printer #1 and Receipt printer #2 cannot be set as the same printer", "Device conflict", MessageBoxButtons.OK, MessageBoxIcon.Information);
                var p = new Preferences();
                p.ShowDialog(this);
            }

            Exception initializeEx = null;
            string errorMessage = null;

            var setActiveDevice = new Action<string, string, string>((deviceType, deviceName, tag) =>
            {
                // Unconfigured device slots are skipped silently.
                if(string.IsNullOrEmpty(deviceName))
                {
                    return;
                }

                try
                {
                    // Matches on service object name; if nothing matches, Find returns null and
                    // that null is passed to SetActiveDevice.
                    var availableDevice = PosDeviceManager.GetAvailableDevices(deviceType).Find(o =>
                    {
                        return o.ServiceObjectName == deviceName;
                    });
                    PosDeviceManager.SetActiveDevice(deviceType, availableDevice, tag);
                }
                catch (Exception ex)
                {
                    // Turns the type into label text, for example "PosPrinter" into "Printer", and
                    // the secondary tag into "Printer #2".
                    string deviceLabelText = deviceType.Replace("Pos", "");
                    if (tag == "POS_PRINTER_SECONDARY")
                    {
                        deviceLabelText += " #2";
                    }

                    // Failures build up into one message, which starts from null and concatenates
                    // as if empty. Each failure replaces initializeEx with the full message so
                    // far, so only the last failure's exception is kept as the inner one.
                    errorMessage += "Failed while trying to set the " + deviceLabelText + " device." + Environment.NewLine;
                    initializeEx = new Exception(errorMessage + Environment.NewLine + "Device(s) may be missing or turned off.", ex);
                }
            });
            // Activation order is primary printer, secondary printer, cash drawer, then line
            // display; this is the order in which failures appear in the message.
            setActiveDevice("PosPrinter", Properties.Devices.Default.DefaultPrinterName, string.Empty);
            setActiveDevice("PosPrinter", Properties.Devices.Default.Printer2_Name, "POS_PRINTER_SECONDARY");
            setActiveDevice("CashDrawer", Properties.Devices.Default.DefaultCashDrawerName, string.Empty);
            setActiveDevice("LineDisplay", Properties.Devices.Default.DefaultLineDisplayName, string.Empty);


            if (initializeEx != null)
            {
                log.Error(errorMessage, initializeEx.InnerException);

                ExceptionMessageBox emb = new ExceptionMessageBox(initializeEx, ExceptionMessageBoxButtons.Custom, ExceptionMessageBoxSymbol.Information);
                emb.ShowToolBar = true;
                emb.MessageLevelDefault = 2;
                emb.Beep = false;
                emb.SetButtonText("Setup Devices", "Continue");
                emb.Caption = "Initialize Devices Failed";
                emb.Show(this);

                // Button1 is "Setup Devices"; "Continue" goes on with whatever devices were
                // activated. Devices chosen in this dialog are not activated in this call.
                if (emb.CustomDialogResult == ExceptionMessageBoxDialogResult.Button1)
                {
                    var p = new Preferences();
                    p.ShowDialog(this);
                }
            }
        }

        private string GetExtendedHeaders()
        {
            string extendedHeaders = "";
            var general = DalroNia.Register.Properties.General.Default;
            // Each header is a "Name: value" line ending in Environment.NewLine, the form Navigate
            // expects for additional headers.
            extendedHeaders += "IXRORIO-TERMINAL-APPLICATION-URL: " + general.ApplicationURL + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-VERSION: " + Assembly.GetCallingAssembly().GetName().Version.ToString() + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-STATION-ID: " + this.StationID + Environment.NewLine;
            // Double quotes are stripped from the station name before it goes into the header.
            extendedHeaders += "IXRORIO-TERMINAL-STATION-NAME: " + general.StationName.Replace("\"", "") + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-OS-NAME: " + SystemProfile.Current.OSName + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-OS-VERSION: " + SystemProfile.Current.OSVersion.ToString() + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-OS-BITS: " + SystemProfile.Current.OSBits + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-PROCESSOR-NAME: " + SystemProfile.Current.ProcessorName + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-PROCESSOR-MANUFACTURER: " + SystemProfile.Current.ProcessorManufacturer + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-PROCESSOR-SPEED: " + SystemProfile.Current.ProcessorSpeed + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-PROCESSOR-CORES: " + SystemProfile.Current.ProcessorCores + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-MEMORY-INSTALLED: " + SystemProfile.Current.MemoryInstalledMB + Environment.NewLine;
            extendedHeaders += "IXRORIO-TERMINAL-MEMORY-FREE: " + SystemProfile.Current.MemoryFreeMB + Environment.NewLine;
            return extendedHeaders;
        }

        private void SetDrawerEnabledStatus()
        {
            // Defaults to disabled, so any failed condition below leaves the button off.
            var openCashDrawerEnabled = false;

            if (UserInfo.Current != null && UserInfo.Current.IsLoggedIn)
            {
                // Access is granted by the named role or by the clerk or manager user type, but
                // only when a cash drawer is also active.
                if (UserInfo.Current.Roles.Contains("IXRORIO Register: Open Cash Drawer Without Sale") ||
                    UserInfo.Current.UserType == UserType.Clerk ||
                    UserInfo.Current.UserType == UserType.Manager)
                {
                    if (PosDeviceManager.GetActiveDevice<CashDrawer>() != null)
                    {
                        openCashDrawerEnabled = true;
                    }
                }
            }
            this.btnOpenCashDrawer.Enabled = openCashDrawerEnabled;
        }

        void WireWebBrowserEvents(ExtendedWebBrowser webBrowser)
        {
            // Exposes the TerminalApi singleton to page script through window.external, in every
            // browser this method wires.
            webBrowser.ObjectForScripting = TerminalApi.Instance;

            // All browsers share these handlers, so each handler acts through sender or on the
            // main browser, never on a fixed tab.
            webBrowser.WindowClosing += new EventHandler<EventArgs>(theNewBrowser_WindowClosing);
            webBrowser.DocumentTitleChanged += webBrowser_DocumentTitleChanged;
            webBrowser.Navigating += extendedWebBrowser1_Navigating;
            webBrowser.Navigated += webBrowser_Navigated;
            webBrowser.DocumentCompleted += CurrentWebBrowser_DocumentCompleted;
            webBrowser.NewWindow2 += extendedWebBrowser1_NewWindow2;
            webBrowser.DocumentComplete += extendedWebBrowser1_DocumentComplete;
            webBrowser.ParentNotify += extendedWebBrowser1_ParentNotify;
        }

        #region Form Methods
        private void Terminal_Load(object sender, EventArgs e)
        {
            // The settings button is set up on load and set again each time the preferences dialog
            // opened from the toolbar closes.
            SetSettingsButtonText();
        }
        #endregion Form Stuff
    }
}
