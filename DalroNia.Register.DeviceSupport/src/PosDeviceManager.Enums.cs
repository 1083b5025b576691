/*
 * Names the cash drawer status codes carried by StatusUpdateEvent: GetDeviceStatusValue casts the
 * raw integer to this enum for CashDrawer types, and the Description texts are what
 * OnStatusUpdateEvent logs through GetDescription.
 */
using System.ComponentModel;

namespace DalroNia.Register.DeviceSupport
{
    // ReSharper disable InconsistentNaming
    public enum CashDrawerStatus
    {
        [Description("Closed")] StatusClosed = 0,

        [Description("Open")] StatusOpen = 1,

        [Description("Power off")] StatusPowerOff = 2002,

        [Description("Power offline")] StatusPowerOffline = 2003,

        [Description("Power off /offline")] StatusPowerOffOffline = 2004,

        [Description("Power online")] StatusPowerOnline = 2001,

        /// <summary>
        /// The firmware members below carry no Description attribute, unlike the six power and
        /// open/closed members above.
        /// </summary>
        StatusUpdateFirmwareComplete = 2200,

        StatusUpdateFirmwareCompleteDeviceNotRestored = 2205,

        StatusUpdateFirmwareFailedDeviceNeedsFirmware = 2203,

        StatusUpdateFirmwareFailedDeviceOk = 2201,

        StatusUpdateFirmwareFailedDeviceUnknown = 2204,

        StatusUpdateFirmwareFailedDeviceUnrecoverable = 2202,

        StatusUpdateFirmwareProgress = 2100

        // ReSharper restore InconsistentNaming
    }
}
