using System;

namespace DalroNia.Register.Utility
{
    public static class UtilityClass
    {
        /// <summary>
        /// The address of a page of the web application, relative to ApplicationURL.
        /// </summary>
        public static Uri BuildUriForApplication(string path)
        {
            return new Uri(new Uri(Properties.General.Default.ApplicationURL), path);
        }
    }
}
