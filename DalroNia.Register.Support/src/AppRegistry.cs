using System;
using Microsoft.Win32;

namespace DalroNia.Register.Support
{
    /// <summary>
    /// The register's key under HKEY_LOCAL_MACHINE, which holds the station ID.
    /// </summary>
    public static class AppRegistry
    {
        private const string RootKeyPath = @"SOFTWARE\DalroNia\Register";
        private const string StationIDValue = "POSStationID";

        /// <summary>
        /// Returns null when the key does not exist.
        /// </summary>
        public static RegistryKey GetRootKey()
        {
            return Registry.LocalMachine.OpenSubKey(RootKeyPath);
        }

        public static RegistryKey CreateRootKey()
        {
            return Registry.LocalMachine.CreateSubKey(RootKeyPath);
        }

        /// <summary>
        /// Returns null when no station ID is stored.
        /// </summary>
        public static string GetStationID()
        {
            using (RegistryKey key = GetRootKey())
            {
                return key?.GetValue(StationIDValue) as string;
            }
        }

        public static void CreateStationID()
        {
            CreateStationID(Guid.NewGuid());
        }

        public static void CreateStationID(Guid stationID)
        {
            using (RegistryKey key = CreateRootKey())
            {
                key.SetValue(StationIDValue, stationID.ToString());
            }
        }
    }
}
