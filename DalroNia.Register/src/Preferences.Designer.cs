namespace DalroNia.Register
{
    partial class Preferences
    {
        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.ComboBox cmbPrinter;
        private System.Windows.Forms.ComboBox cmbPrinter2;
        private System.Windows.Forms.ComboBox cmbCashDrawer;
        private System.Windows.Forms.ComboBox cmbLineDisplay;
        private System.Windows.Forms.TextBox txtStationName;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.cmbPrinter = new System.Windows.Forms.ComboBox();
            this.cmbPrinter2 = new System.Windows.Forms.ComboBox();
            this.cmbCashDrawer = new System.Windows.Forms.ComboBox();
            this.cmbLineDisplay = new System.Windows.Forms.ComboBox();
            this.txtStationName = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 2;
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Padding = new System.Windows.Forms.Padding(10);
            this.AddRow("Receipt printer:", this.cmbPrinter);
            this.AddRow("Receipt printer #2:", this.cmbPrinter2);
            this.AddRow("Cash drawer:", this.cmbCashDrawer);
            this.AddRow("Line display:", this.cmbLineDisplay);
            this.AddRow("Station name:", this.txtStationName);
            this.layout.Controls.Add(this.btnSave);
            this.layout.Controls.Add(this.btnCancel);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // Preferences
            // 
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 230);
            this.Controls.Add(this.layout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Preferences";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.layout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void AddRow(string label, System.Windows.Forms.Control control)
        {
            if (control is System.Windows.Forms.ComboBox comboBox)
            {
                comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            }
            control.Width = 280;
            this.layout.Controls.Add(new System.Windows.Forms.Label { Text = label, AutoSize = true, Anchor = System.Windows.Forms.AnchorStyles.Left });
            this.layout.Controls.Add(control);
        }
    }
}
