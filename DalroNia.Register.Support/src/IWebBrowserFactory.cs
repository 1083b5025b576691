/*
 * One method that hands out a browser control; Program gives WebApi this class's implementation.
 */
using DigitalWebDynamics.Windows.Forms;

namespace DalroNia.Register.Support
{
    public interface IWebBrowserFactory
    {
        ExtendedWebBrowser GetWebBrowser();
    }
}
