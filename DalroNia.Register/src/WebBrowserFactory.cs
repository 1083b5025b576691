/*
 * Creates a new ExtendedWebBrowser on each call; Program installs this factory in WebApi.
 */
using DigitalWebDynamics.Windows.Forms;
using DalroNia.Register.Support;

namespace DalroNia.Register
{
    public class WebBrowserFactory : IWebBrowserFactory
    {
        public ExtendedWebBrowser GetWebBrowser()
        {
            return new ExtendedWebBrowser();
        }
    }
}
