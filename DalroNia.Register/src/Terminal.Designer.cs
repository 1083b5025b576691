namespace DalroNia.Register
{
    partial class Terminal
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextBrowser;
        private System.Windows.Forms.ToolStripMenuItem closeTabToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel lblUserName;
        private System.Windows.Forms.TabControl browserTabs;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus_Printer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus_CashDrawer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus_PoleDisplay;
        private DigitalWebDynamics.Windows.Forms.ExtendedWebBrowser webBrowser1;
        private System.Windows.Forms.ToolStripStatusLabel tsJsError;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel lblPrinter2_Status;
        private DigitalWebDynamics.Windows.Forms.ExtendedWebBrowser extendedWebBrowser1;
        private System.Windows.Forms.ToolStripButton btnPreferences;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnOpenCashDrawer;
        private System.Windows.Forms.ToolStripButton btnClockInClockOut;
        private System.Windows.Forms.ToolStripButton btnLogOut;
        private System.Windows.Forms.ToolStrip topToolBar;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Terminal));
            this.contextBrowser = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblUserName = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatus_Printer = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblPrinter2_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatus_CashDrawer = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatus_PoleDisplay = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsJsError = new System.Windows.Forms.ToolStripStatusLabel();
            this.browserTabs = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.extendedWebBrowser1 = new DigitalWebDynamics.Windows.Forms.ExtendedWebBrowser();
            this.btnPreferences = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnOpenCashDrawer = new System.Windows.Forms.ToolStripButton();
            this.btnClockInClockOut = new System.Windows.Forms.ToolStripButton();
            this.btnLogOut = new System.Windows.Forms.ToolStripButton();
            this.topToolBar = new System.Windows.Forms.ToolStrip();
            this.contextBrowser.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.browserTabs.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.topToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextBrowser
            // 
            resources.ApplyResources(this.contextBrowser, "contextBrowser");
            this.contextBrowser.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeTabToolStripMenuItem});
            this.contextBrowser.Name = "contextBrowser";
            // 
            // closeTabToolStripMenuItem
            // 
            this.closeTabToolStripMenuItem.Name = "closeTabToolStripMenuItem";
            this.closeTabToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.closeTabToolStripMenuItem, "closeTabToolStripMenuItem");
            this.closeTabToolStripMenuItem.Click += new System.EventHandler(this.closeTabToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.lblUserName,
            this.toolStripStatusLabel3,
            this.toolStripStatusLabel2,
            this.lblStatus_Printer,
            this.toolStripStatusLabel5,
            this.lblPrinter2_Status,
            this.toolStripStatusLabel4,
            this.lblStatus_CashDrawer,
            this.toolStripStatusLabel6,
            this.lblStatus_PoleDisplay,
            this.tsJsError});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Stretch = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // lblUserName
            // 
            this.lblUserName.Name = "lblUserName";
            resources.ApplyResources(this.lblUserName, "lblUserName");
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            resources.ApplyResources(this.toolStripStatusLabel3, "toolStripStatusLabel3");
            this.toolStripStatusLabel3.Spring = true;
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
            // 
            // lblStatus_Printer
            // 
            this.lblStatus_Printer.ForeColor = System.Drawing.Color.Gray;
            this.lblStatus_Printer.Name = "lblStatus_Printer";
            resources.ApplyResources(this.lblStatus_Printer, "lblStatus_Printer");
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            resources.ApplyResources(this.toolStripStatusLabel5, "toolStripStatusLabel5");
            // 
            // lblPrinter2_Status
            // 
            this.lblPrinter2_Status.ForeColor = System.Drawing.Color.Gray;
            this.lblPrinter2_Status.Name = "lblPrinter2_Status";
            resources.ApplyResources(this.lblPrinter2_Status, "lblPrinter2_Status");
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            resources.ApplyResources(this.toolStripStatusLabel4, "toolStripStatusLabel4");
            // 
            // lblStatus_CashDrawer
            // 
            this.lblStatus_CashDrawer.ForeColor = System.Drawing.Color.Gray;
            this.lblStatus_CashDrawer.Name = "lblStatus_CashDrawer";
            resources.ApplyResources(this.lblStatus_CashDrawer, "lblStatus_CashDrawer");
            // 
            // toolStripStatusLabel6
            // 
            this.toolStripStatusLabel6.Name = "toolStripStatusLabel6";
            this.toolStripStatusLabel6.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            resources.ApplyResources(this.toolStripStatusLabel6, "toolStripStatusLabel6");
            // 
            // lblStatus_PoleDisplay
            // 
            this.lblStatus_PoleDisplay.ForeColor = System.Drawing.Color.Gray;
            this.lblStatus_PoleDisplay.Name = "lblStatus_PoleDisplay";
            resources.ApplyResources(this.lblStatus_PoleDisplay, "lblStatus_PoleDisplay");
            // 
            // tsJsError
            // 
            this.tsJsError.Name = "tsJsError";
            resources.ApplyResources(this.tsJsError, "tsJsError");
            // 
            // browserTabs
            // 
            this.browserTabs.ContextMenuStrip = this.contextBrowser;
            this.browserTabs.Controls.Add(this.tabPage1);
            resources.ApplyResources(this.browserTabs, "browserTabs");
            this.browserTabs.Name = "browserTabs";
            this.browserTabs.SelectedIndex = 0;
            this.browserTabs.DoubleClick += new System.EventHandler(this.browserTabs_DoubleClick);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.ContextMenuStrip = this.contextBrowser;
            this.tabPage1.Controls.Add(this.extendedWebBrowser1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // extendedWebBrowser1
            // 
            resources.ApplyResources(this.extendedWebBrowser1, "extendedWebBrowser1");
            this.extendedWebBrowser1.Name = "extendedWebBrowser1";
            // 
            // btnPreferences
            // 
            resources.ApplyResources(this.btnPreferences, "btnPreferences");
            this.btnPreferences.Margin = new System.Windows.Forms.Padding(5, 5, 20, 5);
            this.btnPreferences.Name = "btnPreferences";
            this.btnPreferences.Click += new System.EventHandler(this.btnPreferences_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.AutoToolTip = false;
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(0, 5, 20, 5);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.AutoToolTip = false;
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Margin = new System.Windows.Forms.Padding(0, 5, 20, 5);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnOpenCashDrawer
            // 
            this.btnOpenCashDrawer.AutoToolTip = false;
            resources.ApplyResources(this.btnOpenCashDrawer, "btnOpenCashDrawer");
            this.btnOpenCashDrawer.Margin = new System.Windows.Forms.Padding(0, 5, 20, 5);
            this.btnOpenCashDrawer.Name = "btnOpenCashDrawer";
            this.btnOpenCashDrawer.Click += new System.EventHandler(this.btnOpenCashDrawer_Click);
            // 
            // btnClockInClockOut
            // 
            this.btnClockInClockOut.AutoToolTip = false;
            resources.ApplyResources(this.btnClockInClockOut, "btnClockInClockOut");
            this.btnClockInClockOut.Margin = new System.Windows.Forms.Padding(0, 5, 20, 5);
            this.btnClockInClockOut.Name = "btnClockInClockOut";
            this.btnClockInClockOut.Click += new System.EventHandler(this.btnClockInClockOut_Click);
            // 
            // btnLogOut
            // 
            this.btnLogOut.AutoToolTip = false;
            resources.ApplyResources(this.btnLogOut, "btnLogOut");
            this.btnLogOut.Margin = new System.Windows.Forms.Padding(0, 5, 20, 5);
            this.btnLogOut.Name = "btnLogOut";
            this.btnLogOut.Click += new System.EventHandler(this.btnLogOut_Click);
            // 
            // topToolBar
            // 
            this.topToolBar.AllowMerge = false;
            this.topToolBar.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.topToolBar, "topToolBar");
            this.topToolBar.CanOverflow = false;
            this.topToolBar.GripMargin = new System.Windows.Forms.Padding(0);
            this.topToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.topToolBar.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.topToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPreferences,
            this.btnRefresh,
            this.btnPrint,
            this.btnOpenCashDrawer,
            this.btnClockInClockOut,
            this.btnLogOut});
            this.topToolBar.Name = "topToolBar";
            this.topToolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // Terminal
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.browserTabs);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.topToolBar);
            this.Name = "Terminal";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Terminal_FormClosed);
            this.Load += new System.EventHandler(this.Terminal_Load);
            this.contextBrowser.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.browserTabs.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.topToolBar.ResumeLayout(false);
            this.topToolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
