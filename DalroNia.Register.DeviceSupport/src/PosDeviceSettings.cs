/*
 * Settings holder for a device's name and type string. SettingId has no setter: its first read
 * replaces Guid.Empty with a new Guid, and later reads on the same instance return that value.
 */
using System;

namespace DalroNia.Register.DeviceSupport
{
    public class PosDeviceSettings
    {
        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }
        private string deviceType;

        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        private Guid guidSettingId = Guid.Empty;
        public Guid SettingId 
        {
            get
            {
                if (guidSettingId == Guid.Empty)
                    guidSettingId = Guid.NewGuid();

                return guidSettingId;
            }
        }
    }
}
