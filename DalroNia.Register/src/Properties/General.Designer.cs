using System.Configuration;

namespace DalroNia.Register.Properties
{
    /// <summary>
    /// Where the store's web application is, and the station's name.
    /// </summary>
    internal sealed class General : ApplicationSettingsBase
    {
        private static readonly General defaultInstance = (General)Synchronized(new General());

        public static General Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The web application's base address; the pages' paths are taken relative to it.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost/")]
        public string ApplicationURL
        {
            get { return (string)this["ApplicationURL"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("register.asp")]
        public string RegistrationPath
        {
            get { return (string)this["RegistrationPath"]; }
        }

        /// <summary>
        /// The page whose script answers the WebApi's calls.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("webapi.asp")]
        public string WebApiPath
        {
            get { return (string)this["WebApiPath"]; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string StationName
        {
            get { return (string)this["StationName"]; }
            set { this["StationName"] = value; }
        }
    }
}
