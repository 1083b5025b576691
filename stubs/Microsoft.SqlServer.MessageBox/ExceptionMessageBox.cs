// Stand-in for Microsoft.SqlServer.MessageBox: a small dialog that shows an exception's message,
// and those of its inner exceptions down to MessageLevelDefault levels, with custom buttons.
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace Microsoft.SqlServer.MessageBox
{
    public enum ExceptionMessageBoxButtons { OK, Custom }
    public enum ExceptionMessageBoxSymbol { None, Information, Warning, Error }
    public enum ExceptionMessageBoxDialogResult { None, Button1, Button2, Button3, Button4, Button5 }

    public class ExceptionMessageBox
    {
        private readonly Exception exception;
        private readonly ExceptionMessageBoxButtons buttons;
        private readonly ExceptionMessageBoxSymbol symbol;
        private string[] buttonTexts = { "OK" };

        public ExceptionMessageBox(Exception exception, ExceptionMessageBoxButtons buttons, ExceptionMessageBoxSymbol symbol)
        {
            this.exception = exception;
            this.buttons = buttons;
            this.symbol = symbol;
        }

        /// <summary>
        /// This stub only stores the value and never reads it, so no tool bar is shown. The
        /// library's box shows a tool bar for copying the message and viewing technical details.
        /// </summary>
        public bool ShowToolBar { get; set; }
        public int MessageLevelDefault { get; set; } = 1;
        public bool Beep { get; set; } = true;
        public string Caption { get; set; }
        public ExceptionMessageBoxDialogResult CustomDialogResult { get; private set; }

        public void SetButtonText(params string[] texts)
        {
            buttonTexts = texts;
        }

        public DialogResult Show(IWin32Window owner)
        {
            string text = "";
            Exception level = exception;
            for (int i = 0; level != null && i < MessageLevelDefault; i++, level = level.InnerException)
                text += (i == 0 ? "" : Environment.NewLine + Environment.NewLine) + level.Message;

            using (var form = new Form { Text = Caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(420, 200) })
            {
                form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(10) });
                var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
                string[] texts = buttons == ExceptionMessageBoxButtons.Custom ? buttonTexts : new[] { "OK" };
                for (int i = texts.Length - 1; i >= 0; i--)
                {
                    var result = (ExceptionMessageBoxDialogResult)(i + 1);
                    var button = new Button { Text = texts[i], AutoSize = true, DialogResult = DialogResult.OK };
                    button.Click += (s, e) => CustomDialogResult = result;
                    panel.Controls.Add(button);
                }
                form.Controls.Add(panel);
                if (Beep && symbol != ExceptionMessageBoxSymbol.None)
                    SystemSounds.Asterisk.Play();
                return form.ShowDialog(owner);
            }
        }
    }
}
