// Stand-in for DigitalWebDynamics.Windows.Forms, the extended browser control that the register
// hosts: only the members the register calls. There is no Internet Explorer here, so nothing
// raises the extra events; the control is the platform's WebBrowser.
using System;
using System.Windows.Forms;

namespace DigitalWebDynamics.Windows.Forms
{
    public class ExtendedWebBrowser : WebBrowser
    {
        public event EventHandler<NewWindow2EventArgs> NewWindow2;
        public event EventHandler<DocumentCompleteEventArgs> DocumentComplete;
        public event EventHandler<EventArgs> WindowClosing;
        public event EventHandler<Message> ParentNotify;

        /// <summary>
        /// The browser's automation object, or null where the platform has none.
        /// </summary>
        public new IWebBrowser2 ActiveXInstance
        {
            get { return base.ActiveXInstance as IWebBrowser2; }
        }
    }

    public interface IWebBrowser2
    {
        object Application { get; }
    }

    public class NewWindow2EventArgs : EventArgs
    {
        /// <summary>
        /// The browser that the new window opens in.
        /// </summary>
        public object PPDisp { get; set; }
    }

    public class DocumentCompleteEventArgs : EventArgs
    {
    }
}
