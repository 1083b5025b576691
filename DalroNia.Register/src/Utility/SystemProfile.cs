/*
 * Collects facts about the machine: the operating system's name, version and bitness, the
 * processor's name, vendor, speed and core count, and installed and free memory. The first read of
 * Current builds the profile, and later reads return the same object. The free memory is therefore
 * the value at that first read.
 */
using System;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;

namespace DalroNia.Register.Utility
{
    /// <summary>
    /// The machine that the register runs on, as the web application is told of it.
    /// </summary>
    public class SystemProfile
    {
        private const string ProcessorKey = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        private static SystemProfile current;

        private SystemProfile()
        {
            var computerInfo = new ComputerInfo();
            OSName = computerInfo.OSFullName;
            OSVersion = Environment.OSVersion.Version;
            OSBits = Environment.Is64BitOperatingSystem ? 64 : 32;
            // Registry.GetValue gives null when the key is absent and the default when only the
            // value is; "as string" turns any non-string into null.
            ProcessorName = Registry.GetValue(ProcessorKey, "ProcessorNameString", "") as string;
            ProcessorManufacturer = Registry.GetValue(ProcessorKey, "VendorIdentifier", "") as string;
            // A missing key gives null, and Convert.ToInt32(null) is 0, so the speed is then 0.
            ProcessorSpeed = Convert.ToInt32(Registry.GetValue(ProcessorKey, "~MHz", 0));
            ProcessorCores = Environment.ProcessorCount;
            // Bytes are turned into whole megabytes, rounded down: 8,589,934,592 bytes gives 8192.
            MemoryInstalledMB = (long)(computerInfo.TotalPhysicalMemory / (1024 * 1024));
            MemoryFreeMB = (long)(computerInfo.AvailablePhysicalMemory / (1024 * 1024));
        }

        public static SystemProfile Current
        {
            get
            {
                if (current == null)
                {
                    current = new SystemProfile();
                }
                return current;
            }
        }

        public string OSName { get; }
        public Version OSVersion { get; }
        public int OSBits { get; }
        public string ProcessorName { get; }
        public string ProcessorManufacturer { get; }
        public int ProcessorSpeed { get; }
        public int ProcessorCores { get; }
        public long MemoryInstalledMB { get; }
        public long MemoryFreeMB { get; }
    }
}
