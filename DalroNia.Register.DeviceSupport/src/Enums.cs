/*
 * Defines two integer-backed enums of device status codes, with some members tagged with readable
 * text through the Description attribute. PrinterStatus repeats the power and firmware-update
 * members of PosCommonStatus with the same names and numbers, so an int code in those ranges casts
 * to the same name under either enum. Code that reads the text has to handle members that carry no
 * Description.
 */
using System.ComponentModel;

namespace DalroNia.Register.DeviceSupport
{
    /// <summary>
    /// Error codes from the Point of Service common model and UPOS. 
    /// Multiple sources.
    /// </summary>
    public enum PosCommonStatus
    {
        /// <summary>
        /// Power states use 2001 to 2004, and their declaration order is not numeric order:
        /// StatusPowerOnline is 2001 though it is listed last, so comparisons should use the
        /// values.
        /// </summary>
        [Description("Power off")]
        StatusPowerOff = 2002,
        [Description("Power offline")]
        StatusPowerOffline = 2003,
        [Description("Power off /offline")]
        StatusPowerOffOffline = 2004,
        [Description("Power online")]
        StatusPowerOnline = 2001,

        /// <summary>
        /// These members have no Description. Progress is 2100, and the outcomes fill 2200 through
        /// 2205.
        /// </summary>
        StatusUpdateFirmwareComplete = 2200,
        StatusUpdateFirmwareCompleteDeviceNotRestored = 2205,
        StatusUpdateFirmwareFailedDeviceNeedsFirmware = 2203,
        StatusUpdateFirmwareFailedDeviceOk = 2201,
        StatusUpdateFirmwareFailedDeviceUnknown = 2204,
        StatusUpdateFirmwareFailedDeviceUnrecoverable = 2202,
        StatusUpdateFirmwareProgress = 2100,
    }

    /// <summary>
    /// Error codes from the Point of Service common model and UPOS. 
    /// Multiple sources.
    /// </summary>
    public enum PrinterStatus
    {
        /// <summary>
        /// These general cover codes, 11 and 12, are separate from the per-station cover codes 60
        /// to 65.
        /// </summary>
        [Description("Cover closed")]
        StatusCoverOK = 12,
        [Description("Cover open")]
        StatusCoverOpen = 11,
        [Description("Idle")]
        StatusIdle = 1001,

        StatusJournalCartridgeEmpty = 41,
        StatusJournalCartridgeNearEmpty = 42,
        StatusJournalCartridgeOK = 44,
        StatusJournalCoverOK = 61,
        StatusJournalCoverOpen = 60,
        StatusJournalEmpty = 21,
        StatusJournalHeadCleaning = 43,
        StatusJournalNearEmpty = 22,
        /// <summary>
        /// The same text is shared across stations, such as "Paper OK" for 23, 26 and 29, so the
        /// Description alone does not show which station a code belongs to.
        /// </summary>
        [Description("Paper OK")]
        StatusJournalPaperOK = 23,
        [Description("Cartridge empty")]
        StatusReceiptCartridgeEmpty = 45,
        [Description("Cartridge near empty")]
        StatusReceiptCartridgeNearEmpty = 46,
        [Description("Cartridge OK")]
        StatusReceiptCartridgeOK = 48,
        [Description("Cover closed")]
        StatusReceiptCoverOK = 63,
        [Description("Cover open")]
        StatusReceiptCoverOpen = 62,
        [Description("Paper emtpy")]
        StatusReceiptEmpty = 24,
        [Description("Head cleaning")]
        StatusReceiptHeadCleaning = 47,
        [Description("Paper near empty")]
        StatusReceiptNearEmpty = 25,
        [Description("Paper OK")]
        StatusReceiptPaperOK = 26,
        [Description("Cartridge empty")]
        StatusSlipCartridgeEmpty = 49,
        [Description("Cartridge near empty")]
        StatusSlipCartridgeNearEmpty = 50,
        [Description("Cartridge OK")]
        StatusSlipCartridgeOK = 52,
        [Description("Cover closed")]
        StatusSlipCoverOK = 65,
        [Description("Cover open")]
        StatusSlipCoverOpen = 64,
        [Description("Paper empty")]
        StatusSlipEmpty = 27,
        [Description("Head cleaning")]
        StatusSlipHeadCleaning = 51,
        [Description("Paper near empty")]
        StatusSlipNearEmpty = 28,
        [Description("Paper OK")]
        StatusSlipPaperOK = 29,

        /// <summary>
        /// A cast between the two enums keeps its meaning only while these numbers match those in
        /// PosCommonStatus.
        /// </summary>
        [Description("Power off")]
        StatusPowerOff = 2002,
        [Description("Power offline")]
        StatusPowerOffline = 2003,
        [Description("Power off /offline")]
        StatusPowerOffOffline = 2004,
        [Description("Power online")]
        StatusPowerOnline = 2001,

        /// <summary>
        /// As in PosCommonStatus, these have no Description.
        /// </summary>
        StatusUpdateFirmwareComplete = 2200,
        StatusUpdateFirmwareCompleteDeviceNotRestored = 2205,
        StatusUpdateFirmwareFailedDeviceNeedsFirmware = 2203,
        StatusUpdateFirmwareFailedDeviceOk = 2201,
        StatusUpdateFirmwareFailedDeviceUnknown = 2204,
        StatusUpdateFirmwareFailedDeviceUnrecoverable = 2202,
        StatusUpdateFirmwareProgress = 2100,
    }
}
