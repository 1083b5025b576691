// Simulated devices of the POS for .NET stand-in: two receipt printers, a cash drawer and a line
// display. They keep their state in memory and raise StatusUpdateEvent, with the UPOS status
// codes, when it changes; the public Set and Close methods let a test change what the hardware
// would.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.PointOfService
{
    public class SimulatedPosPrinter : PosPrinter
    {
        private bool recEmpty;
        private bool recNearEnd;
        private PrinterCartridgeStates cartridgeState = PrinterCartridgeStates.Ok;
        private PrinterCartridgeNotify cartridgeNotify;

        public override bool AsyncMode { get; set; }
        public override PrinterCartridgeSensors CapRecCartridgeSensor => PrinterCartridgeSensors.Empty | PrinterCartridgeSensors.NearEnd;

        /// <summary>
        /// Can only be set while the device is not enabled.
        /// </summary>
        public override PrinterCartridgeNotify CartridgeNotify
        {
            get { return cartridgeNotify; }
            set
            {
                if (DeviceEnabled)
                    throw new PosControlException("CartridgeNotify cannot change while the device is enabled", ErrorCode.Illegal);
                cartridgeNotify = value;
            }
        }
        public override PrinterCartridgeStates RecCartridgeState => cartridgeState;
        public override bool CapRecEmptySensor => true;
        public override bool RecEmpty => recEmpty;
        public override bool CapRecNearEndSensor => true;
        public override bool RecNearEnd => recNearEnd;

        public void SetPaper(bool empty, bool nearEnd)
        {
            recEmpty = empty;
            recNearEnd = nearEnd && !empty;
            RaiseStatusUpdate(empty ? 24 : recNearEnd ? 25 : 26);
        }

        public void SetCartridge(PrinterCartridgeStates state)
        {
            cartridgeState = state;
            if (CartridgeNotify == PrinterCartridgeNotify.Enabled)
                RaiseStatusUpdate(state == PrinterCartridgeStates.Empty ? 45 : state == PrinterCartridgeStates.NearEnd ? 46 : 48);
        }
    }

    public class SimulatedCashDrawer : CashDrawer
    {
        public bool DrawerOpened { get; private set; }

        public override void OpenDrawer()
        {
            VerifyEnabled();
            DrawerOpened = true;
            RaiseStatusUpdate(1);
        }

        public void CloseDrawer()
        {
            DrawerOpened = false;
            RaiseStatusUpdate(0);
        }
    }

    /// <summary>
    /// A two-line display, twenty columns wide unless told otherwise. Window 0 is the whole
    /// display; CreateWindow adds a text window, which may be wider than its viewport, and makes it
    /// current.
    /// </summary>
    public class SimulatedLineDisplay : LineDisplay
    {
        private class Window
        {
            public char[][] Text;
            public int Columns => Text[0].Length;
        }

        private readonly List<Window> windows = new List<Window>();
        private int currentWindow;

        public SimulatedLineDisplay(int columns = 20)
        {
            DeviceColumns = columns;
            windows.Add(NewWindow(DeviceRows, DeviceColumns));
        }

        public int DeviceRows => 2;
        public override int DeviceColumns { get; }
        public override int Columns => windows[currentWindow].Columns;
        public override DisplayMarqueeType MarqueeType { get; set; }
        public override int MarqueeUnitWait { get; set; }
        public override DisplayMarqueeFormat MarqueeFormat { get; set; }

        public override int CurrentWindow
        {
            get { return currentWindow; }
            set
            {
                if (value < 0 || value >= windows.Count)
                    throw new PosControlException("No such window", ErrorCode.Illegal);
                currentWindow = value;
            }
        }

        /// <summary>
        /// The text of one row of a window, as the display holds it.
        /// </summary>
        public string GetText(int window, int row)
        {
            return new string(windows[window].Text[row]);
        }

        public override void ClearText()
        {
            VerifyEnabled();
            foreach (char[] row in windows[currentWindow].Text)
                for (int i = 0; i < row.Length; i++)
                    row[i] = ' ';
        }

        /// <summary>
        /// Text past the end of the window's row is cut off.
        /// </summary>
        public override void DisplayTextAt(int row, int column, string data)
        {
            VerifyEnabled();
            char[][] text = windows[currentWindow].Text;
            if (row < 0 || row >= text.Length || column < 0 || column > text[row].Length)
                throw new PosControlException("The position is outside the window", ErrorCode.Illegal);
            for (int i = 0; i < data.Length && column + i < text[row].Length; i++)
                text[row][column + i] = data[i];
        }

        public override void CreateWindow(int viewportRow, int viewportColumn, int viewportHeight, int viewportWidth, int windowHeight, int windowWidth)
        {
            VerifyEnabled();
            if (viewportRow < 0 || viewportColumn < 0 || viewportHeight < 1 || viewportWidth < 1
                || viewportRow + viewportHeight > DeviceRows || viewportColumn + viewportWidth > DeviceColumns
                || windowHeight < viewportHeight || windowWidth < viewportWidth)
                throw new PosControlException("The window does not fit the display", ErrorCode.Illegal);
            windows.Add(NewWindow(windowHeight, windowWidth));
            currentWindow = windows.Count - 1;
        }

        public override void DestroyWindow()
        {
            VerifyEnabled();
            if (currentWindow == 0)
                throw new PosControlException("Window 0 cannot be destroyed", ErrorCode.Illegal);
            windows.RemoveAt(currentWindow);
            currentWindow = 0;
        }

        private static Window NewWindow(int rows, int columns)
        {
            return new Window { Text = Enumerable.Range(0, rows).Select(o => new string(' ', columns).ToCharArray()).ToArray() };
        }
    }
}
