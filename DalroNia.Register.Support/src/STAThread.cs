using System;
using System.Threading;
using System.Windows.Forms;

namespace DalroNia.Register.Support
{
    /// <summary>
    /// A thread of its own in a single-threaded apartment, running a message loop. Initialize runs
    /// on it once the loop runs, and Invoke runs a delegate there.
    /// </summary>
    public class STAThread
    {
        private readonly ManualResetEvent started = new ManualResetEvent(false);
        private Control marshal;

        protected STAThread()
        {
            var thread = new Thread(Run) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.WaitOne();
        }

        private void Run()
        {
            marshal = new Control();
            marshal.CreateControl();
            marshal.BeginInvoke(new EventHandler(Initialize), this, EventArgs.Empty);
            started.Set();
            Application.Run();
        }

        protected virtual void Initialize(object sender, EventArgs e)
        {
        }

        public object Invoke(Delegate method)
        {
            return marshal.Invoke(method);
        }
    }
}
