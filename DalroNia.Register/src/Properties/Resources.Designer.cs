using System.Drawing;
using System.Resources;

namespace DalroNia.Register.Properties
{
    /// <summary>
    /// The program's resources (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("DalroNia.Register.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// The window's icon (a blank placeholder).
        /// </summary>
        internal static Icon pcsterminalicon
        {
            get { return (Icon)ResourceManager.GetObject("pcsterminalicon"); }
        }
    }
}
