/*
 * Writes POS for .NET's logging settings into the machine-wide registry. Callers get an instance
 * from GetConfig and then call its setters. Each setter opens the logging key, creating it if it
 * is absent, writes one value and closes the key again.
 */
using Microsoft.Win32;

namespace DalroNia.Register.Support
{
    /// <summary>
    /// POS for .NET's logging settings, kept in the registry under HKEY_LOCAL_MACHINE.
    /// </summary>
    public class PosForDotNetConfig
    {
        private const string LoggingKeyPath = @"SOFTWARE\POSfor.NET\Logging";

        private PosForDotNetConfig()
        {
        }

        public static PosForDotNetConfig GetConfig()
        {
            return new PosForDotNetConfig();
        }

        public void SetLoggingLocation(string location)
        {
            SetValue("Location", location, RegistryValueKind.String);
        }

        public void SetLoggingEnabled(bool enabled)
        {
            // The flag is stored as a DWORD, so true is written as 1 and false as 0.
            SetValue("Enabled", enabled ? 1 : 0, RegistryValueKind.DWord);
        }

        private static void SetValue(string name, object value, RegistryValueKind kind)
        {
            // CreateSubKey opens the key or creates it, so the setters also work where the key was
            // never made. Writing under HKEY_LOCAL_MACHINE needs write access to that hive.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LoggingKeyPath))
            {
                key.SetValue(name, value, kind);
            }
        }
    }
}
