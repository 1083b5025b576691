/*
 * Runs setup steps chosen by command-line switches: creating or migrating a register station ID
 * through AppRegistry, setting the IE browser-emulation feature for a program file, and turning on
 * PosForDotNetConfig logging at a given location. Main copies the arguments into the shared
 * WorkingArgs list and tests for each switch in a fixed order, so EnsureStationID, which runs
 * first, can append a follow-up switch for a later test to find. Any exception escapes to
 * CurrentDomain_UnhandledException, which logs it, waits for Enter and exits with code 5000.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Reflection;
using DigitalWebDynamics.Windows.Forms;
using DalroNia.Register.Support;
using Microsoft.Win32;
using log4net;

namespace DalroNia.Register.Utility
{
    public class Program
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const int OS_VERSION_XP = 5;
        /// <summary>
        /// Command line arguments that are still being processed.
        /// </summary>
        private static List<string> WorkingArgs;

        private static void Main(string[] args)
        {
            // Threads in this domain get a WindowsPrincipal as their current principal.
            AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
            // The handler is registered before any switch runs, so an exception from any step
            // reaches it.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            log.Info("Starting Utility: " + String.Join(" ", args));
            // With no arguments nothing runs and the process ends normally.
            if (args.Length != 0)
            {
                WorkingArgs = new List<string>(args);

                //Taking the arguments, one by one.

                int i = WorkingArgs.FindIndex(o => o.ToLower() == "/ensurestationid");
                if (i != -1)
                {
                    // This test comes before the create test, so a "/createStationID" it appends
                    // matches the lookup below, once lowercased, in the same run. RemoveAt(i)
                    // still removes the right entry because appended items go to the end of the
                    // list.
                    Program.EnsureStationID();
                    WorkingArgs.RemoveAt(i);
                }

                i = WorkingArgs.FindIndex(o => o.ToLower() == "/createstationid");
                if (i != -1)
                {
                    Program.CreateStationID();
                    WorkingArgs.RemoveAt(i);
                }

                i = WorkingArgs.FindIndex(o => o.ToLower() == "/migratestationid");
                if (i != -1)
                {
                    // The switch's value is the next argument; if the switch is last, the indexer
                    // throws and the process exits through the unhandled-exception handler.
                    string convertString = WorkingArgs[i + 1];
                    Program.MigrateStationID(convertString);
                    // The value at i + 1 is removed before the switch at i; removing i first would
                    // shift the value down to i, and the second call would delete the argument
                    // after it.
                    WorkingArgs.RemoveAt(i + 1);
                    WorkingArgs.RemoveAt(i);
                }

                i = WorkingArgs.FindIndex(o => o.ToLower() == "/iefeaturebrowseremulation");
                if (i != -1)
                {
                    string fileName = WorkingArgs[i + 1];
                    // Strips quotes and collapses doubled backslashes, so a quoted
                    // C:\\Apps\\pos.exe becomes C:\Apps\pos.exe.
                    fileName = fileName.Replace("\"", "").Replace("\\\\", "\\");
                    Program.IeFeatureBrowserEmulation(fileName);
                    WorkingArgs.RemoveAt(i + 1);
                    WorkingArgs.RemoveAt(i);
                }

                i = WorkingArgs.FindIndex(o => o.ToLower() == "/setupposfordotnetlogging");
                if (i != -1)
                {
                    string location = WorkingArgs[i + 1];
                    location = location.Replace("\"", "").Replace("\\\\", "\\");
                    Program.SetupPosForDotNetLogging(location);
                    WorkingArgs.RemoveAt(i + 1);
                    WorkingArgs.RemoveAt(i);
                }

            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.Fatal("An unhandled exception occured and the application must exit", (Exception)e.ExceptionObject);

            Console.WriteLine(((Exception)e.ExceptionObject).Message);
            Console.WriteLine("Press Enter to exit");
            // Blocks until Enter is pressed so a console user can read the message before the
            // process exits.
            Console.ReadLine();
            Environment.Exit(5000); // ERROR_POSFORDOTNET_APPLICATION_CLOSING_ERROR = 5000;
        }
        #region Static Functions
        private static void SetupPosForDotNetLogging(string logPath)
        {
            log.Info("SetupPosForDotNetLogging(string logPath)");
            PosForDotNetConfig config = PosForDotNetConfig.GetConfig();
            config.SetLoggingLocation(logPath);
            config.SetLoggingEnabled(true);
        }

        private static void IeFeatureBrowserEmulation(string fileName)
        {
            log.Info("IeFeatureBrowserEmulation(string fileName)");
            Version browserVer = IEInfo.GetVersion();
            // The value is the major version followed by "001": IE 11 gives 11001, IE 9 gives
            // 9001.
            int value = Convert.ToInt32(browserVer.Major.ToString() + "001");
            try
            {


                IEInfo.SetFeature(InternetFeature.FEATURE_BROWSER_EMULATION, fileName, value);
            }
            catch (Exception ex)
            {
                log.Error("Error calling IEInfo.SetFeature()", ex);
                throw ex;
            }
        }

        static void CreateStationID()
        {
            log.Info("CreateStationID()");
            if (AppRegistry.GetRootKey() == null)
            {
                // The created key is closed at once; only its existence matters here.
                AppRegistry.CreateRootKey().Close();
            }
            // An existing ID is never overwritten; the thrown exception ends the process through
            // the handler.
            if (AppRegistry.GetStationID() != null)
            {
                Exception ex = new Exception("A Register ID already exists, will not overwrite: " + AppRegistry.GetStationID());
                log.Fatal("A Register ID was found when attempting to create a new one", ex);
                throw ex;
            }

            // Failures are logged and rethrown, so the unhandled-exception handler ends the
            // process with code 5000.
            try
            {
                AppRegistry.CreateStationID();
            }
            catch (Exception ex)
            {
                log.Fatal("Failed while creating Creating a Register ID", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Migrating Register ID.
        /// </summary>
        /// <param name="legacyStationID"></param>
        public static void MigrateStationID(String legacyStationID)
        {
            log.Info("MigrateStationID(string legacyStationID)");
            if (AppRegistry.GetRootKey() == null)
            {
                AppRegistry.CreateRootKey().Close();
            }
            // Same guard as in CreateStationID: a stored ID is never replaced by a migrated one.
            if (AppRegistry.GetStationID() != null)
            {
                Exception ex = new Exception("A Register ID already exists, will not overwrite: " + AppRegistry.GetStationID());
                log.Fatal("A Register ID was found when attempting to migrate an existing one", ex);

                throw ex;
            }

            try
            {
                // A malformed GUID string throws FormatException, which is logged below and
                // rethrown.
                Guid convertedLegacyId = new System.Guid(legacyStationID);
                // The stored ID is the parsed GUID from the argument, not a newly generated one.
                AppRegistry.CreateStationID(convertedLegacyId);
            }
            catch (Exception ex)
            {

                log.Fatal("Failed while creating Migrating a Register ID", ex);
                throw ex;
            }
        }

        static void EnsureStationID()
        {
            log.Info("EnsureStationID()");
            string stationId = null;
            // The station ID is only read when the root key exists; otherwise it stays null and
            // creation is chosen.
            RegistryKey legacy = AppRegistry.GetRootKey();
            log.Info("Legacy key found: " + (legacy != null));
            if (legacy != null)
            {
                stationId = AppRegistry.GetStationID();
                log.Info("Legacy POSStationID found: " + (stationId != null));
            }
            // Nothing is written here; the choice is handed back to Main by appending to
            // WorkingArgs.
            if (stationId == null)
            {
                WorkingArgs.Add("/createStationID");
            }
            else
            {
                // Adds one list entry holding both the switch and the ID, separated by a space.
                WorkingArgs.Add("/migrateStationID " + stationId);
            }
        }

        #endregion Static Functions

    }
}
