using System.Configuration;

namespace DalroNia.Register.Properties
{
    /// <summary>
    /// The station's POS devices, by service object name; empty for none.
    /// </summary>
    internal sealed class Devices : ApplicationSettingsBase
    {
        private static readonly Devices defaultInstance = (Devices)Synchronized(new Devices());

        public static Devices Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultPrinterName
        {
            get { return (string)this["DefaultPrinterName"]; }
            set { this["DefaultPrinterName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Printer2_Name
        {
            get { return (string)this["Printer2_Name"]; }
            set { this["Printer2_Name"] = value; }
        }

        /// <summary>
        /// The description of receipt printer #2, saved with its name.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Printer2_Description
        {
            get { return (string)this["Printer2_Description"]; }
            set { this["Printer2_Description"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultCashDrawerName
        {
            get { return (string)this["DefaultCashDrawerName"]; }
            set { this["DefaultCashDrawerName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultLineDisplayName
        {
            get { return (string)this["DefaultLineDisplayName"]; }
            set { this["DefaultLineDisplayName"] = value; }
        }
    }
}
