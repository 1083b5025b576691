// Stand-in for Microsoft.PointOfService (POS for .NET): the abstract device classes, with the
// members the register calls.
using System;

namespace Microsoft.PointOfService
{
    public enum PrinterCartridgeStates { Unknown, Ok, NearEnd, Empty }
    public enum PrinterCartridgeNotify { Disabled, Enabled }
    public enum DisplayMarqueeType { None, Up, Down, Left, Right, Init }
    public enum DisplayMarqueeFormat { Walk, Place }

    [Flags]
    public enum PrinterCartridgeSensors { None = 0, Empty = 1, NearEnd = 2 }

    public abstract class PosPrinter : PosCommon
    {
        public abstract bool AsyncMode { get; set; }
        public abstract PrinterCartridgeSensors CapRecCartridgeSensor { get; }
        public abstract PrinterCartridgeNotify CartridgeNotify { get; set; }
        public abstract PrinterCartridgeStates RecCartridgeState { get; }
        public abstract bool CapRecEmptySensor { get; }
        public abstract bool RecEmpty { get; }
        public abstract bool CapRecNearEndSensor { get; }
        public abstract bool RecNearEnd { get; }
    }

    public abstract class CashDrawer : PosCommon
    {
        public abstract void OpenDrawer();
    }

    public abstract class LineDisplay : PosCommon
    {
        public abstract int Columns { get; }
        public abstract int DeviceColumns { get; }
        public abstract int CurrentWindow { get; set; }
        public abstract DisplayMarqueeType MarqueeType { get; set; }
        public abstract int MarqueeUnitWait { get; set; }
        public abstract DisplayMarqueeFormat MarqueeFormat { get; set; }
        public abstract void ClearText();
        public abstract void DisplayTextAt(int row, int column, string data);
        public abstract void CreateWindow(int viewportRow, int viewportColumn, int viewportHeight, int viewportWidth, int windowHeight, int windowWidth);
        public abstract void DestroyWindow();
    }
}
