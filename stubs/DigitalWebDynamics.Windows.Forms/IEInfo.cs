// Stand-in for DigitalWebDynamics.Windows.Forms' Internet Explorer helpers: the version and the
// feature controls, read and written in the registry where Internet Explorer keeps them.
using System;
using Microsoft.Win32;

namespace DigitalWebDynamics.Windows.Forms
{
    public enum InternetFeature
    {
        FEATURE_BROWSER_EMULATION
    }

    public static class IEInfo
    {
        private const string IEKeyPath = @"SOFTWARE\Microsoft\Internet Explorer";

        /// <summary>
        /// The installed version: svcVersion where set (IE 10 and later), else Version.
        /// </summary>
        public static Version GetVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(IEKeyPath))
            {
                var version = (key?.GetValue("svcVersion") ?? key?.GetValue("Version")) as string;
                if (version == null)
                {
                    throw new InvalidOperationException("Internet Explorer's version is not in the registry (HKLM\\" + IEKeyPath + ")");
                }
                return new Version(version);
            }
        }

        /// <summary>
        /// Sets the feature's value for the program fileName.
        /// </summary>
        public static void SetFeature(InternetFeature feature, string fileName, int value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IEKeyPath + @"\Main\FeatureControl\" + feature))
            {
                key.SetValue(fileName, value, RegistryValueKind.DWord);
            }
        }
    }
}
