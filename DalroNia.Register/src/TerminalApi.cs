using System.Runtime.InteropServices;
using Microsoft.PointOfService;
using DalroNia.Register.DeviceSupport;
using DalroNia.Register.DeviceSupport.DeviceHelpers;

namespace DalroNia.Register
{
    /// <summary>
    /// What the page's script reaches as window.external.
    /// </summary>
    [ComVisible(true)]
    public class TerminalApi
    {
        public static TerminalApi Instance { get; } = new TerminalApi();

        private LineDisplay lineDisplay;
        private LineDisplayHelper lineDisplayHelper;

        /// <summary>
        /// The helper for the active line display, or null without one; the same helper while
        /// that display stays active.
        /// </summary>
        public LineDisplayHelper GetLineDisplay()
        {
            var device = PosDeviceManager.GetActiveDevice<LineDisplay>();
            if (device != lineDisplay)
            {
                lineDisplay = device;
                lineDisplayHelper = device == null ? null : new LineDisplayHelper(device, "", 1);
            }
            return lineDisplayHelper;
        }
    }
}
