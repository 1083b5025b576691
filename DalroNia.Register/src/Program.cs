/*
 * Starts the register. It sets up log4net from App.config and checks that the registry holds a
 * station ID, showing an error box and stopping when it does not. It then points WebApi at the
 * browser factory and the web API page's address, and runs the Terminal window for that station
 * until the window closes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DalroNia.Register.Support;
using DalroNia.Register.Utility;
using log4net;
using log4net.Config;

namespace DalroNia.Register
{
    internal static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [System.STAThread]
        private static void Main()
        {
            XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string stationId = AppRegistry.GetStationID();
            if (stationId == null)
            {
                log.Fatal("No station ID in the registry");
                MessageBox.Show("This register has no station ID. Run \"DalroNia.Register.Utility.exe /ensureStationID\" to create one.", "No station ID", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            WebApi.WebBrowserFactory = new WebBrowserFactory();
            WebApi.WebApiUrl = UtilityClass.BuildUriForApplication(Properties.General.Default.WebApiPath).ToString();

            log.Info("Starting the Register, station " + stationId);
            // new Guid throws a FormatException when the stored string is not a GUID.
            Application.Run(new Terminal(new Guid(stationId)));
        }
    }
}
