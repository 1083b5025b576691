using System;

namespace DalroNia.Register
{
    /// <summary>
    /// The station's settings that other parts of the program follow.
    /// </summary>
    public class TerminalSettings
    {
        public static TerminalSettings Instance { get; } = new TerminalSettings();

        public event Action<string> StationNameChanged;

        /// <summary>
        /// Setting it saves it and raises StationNameChanged.
        /// </summary>
        public string StationName
        {
            get { return Properties.General.Default.StationName; }
            set
            {
                Properties.General.Default.StationName = value;
                Properties.General.Default.Save();
                StationNameChanged?.Invoke(value);
            }
        }
    }
}
