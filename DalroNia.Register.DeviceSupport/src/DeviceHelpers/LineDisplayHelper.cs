using Microsoft.PointOfService;
using log4net;
using System.Runtime.InteropServices;

namespace DalroNia.Register.DeviceSupport.DeviceHelpers
{
    [ComVisible(true)]
    public class LineDisplayHelper : DeviceHelper
    {
        private string idleDisplayText = "";
        /// <summary>
        /// Only stored. No method uses it to set the marquee timing.
        /// </summary>
        private int marqueeScrollSpeed = 1;

        public LineDisplayHelper(LineDisplay device, string idleDisplayText, int marqueeScrollSpeed)
            : base(device)
        {
            IdleDisplayText = idleDisplayText;
            MarqueeScrollSpeed = marqueeScrollSpeed;
        }

        public void Clear()
        {
            StopIdleText();
            Device.ClearText();
        }

        public void ClearLine(int line)
        {
            StopIdleText();
            // Overwrites the line with spaces instead of clearing the whole display, so the other
            // lines stay intact.
            Device.DisplayTextAt(line, 0, new string(' ', Device.Columns));
        }

        public void DisplaySimpleLine(int line, string text, string alignment)
        {
            StopIdleText();
            ClearLine(line);

            int startColumn = 0;

            if (alignment == "right")
            {
                // For right alignment an overlong text keeps its last Columns characters. Left
                // alignment passes the text as is.
                if (text.Length > Device.Columns)
                    text = text.Remove(0, text.Length - Device.Columns);

                startColumn = Device.Columns - text.Length;
            }

            Device.DisplayTextAt(line, startColumn, text);
        }

        public void DisplaySideBySideLine(int line, string leftText, string rightText, string truncationVictim)
        {
            StopIdleText();
            ClearLine(line);

            int topRightCornerColumn = Device.Columns;
            // One column is left free so the two texts never touch. With 20 columns and a
            // 5-character right text, the left text keeps at most 14 characters.
            int usableColumns = topRightCornerColumn - 1; // allow for 1 gap

            if (truncationVictim == "right")
            {
                // The right text gets truncated first.
                rightText = TruncateString(rightText, usableColumns - leftText.Length);
            }
            else
            {
                // The left text gets truncated first, which is the default behavior. A right
                // text longer than the display keeps its first Columns characters.
                leftText = TruncateString(leftText, usableColumns - rightText.Length);
                rightText = TruncateString(rightText, topRightCornerColumn);
            }

            // Now that we have the final correct text for the left and right,
            // display them.

            Device.DisplayTextAt(line, 0, leftText);
            // Right text ends at the last column.
            Device.DisplayTextAt(line, topRightCornerColumn - rightText.Length, rightText);
        }

        public void DisplayIdleText()
        {
            if (!IsDisplayingIdleText) // make sure its not already active
            {
                Device.ClearText();

                // Window width = max(text, columns) + 2 × columns. With a 30-character text on a
                // 20-column display, that is 30 + 40 = 70.
                int largerOfTwoLengths = Device.DeviceColumns; // larger of the two
                if (IdleDisplayText.Length > largerOfTwoLengths)
                    largerOfTwoLengths = IdleDisplayText.Length; // make sure it wont wrap inside the viewable window
                largerOfTwoLengths += (Device.DeviceColumns * 2); // 2x window size so the text is on & offscreen

                // make a long string in a fake window larger than the display area
                Device.CreateWindow(0, 0, 2, Device.DeviceColumns, 2, largerOfTwoLengths);

                // activate the window we just made right offscreen so first scroll is over the border
                Device.CurrentWindow = 1;

                // store text in display buffer
                Device.DisplayTextAt(0, Device.DeviceColumns, IdleDisplayText);

                // scroll it offscreen right to left.  left to right is actually busier in the base model due to the 
                // fact that the display defaults to LTR, but there's only one character position offscreen at startup
                Device.MarqueeType = DisplayMarqueeType.Left;
                // MarqueeUnitWait is 1 ms per unit, so the scroll speed is set by the device here
                // and not by MarqueeScrollSpeed.
                Device.MarqueeUnitWait = 1;
                Device.MarqueeFormat = DisplayMarqueeFormat.Walk;
                IsDisplayingIdleText = true;
            }
        }

        public void StopIdleText()
        {
            if (IsDisplayingIdleText)
            {
                // The marquee window is destroyed first, so the later ClearText and display calls
                // act on the normal window.
                Device.DestroyWindow();
                Device.ClearText();
                Device.MarqueeType = DisplayMarqueeType.None;
                IsDisplayingIdleText = false;
            }
        }

        private string TruncateString(string s, int maxLength)
        {
            if (maxLength <= 0)
                return "";

            // A string exactly maxLength long goes to Substring and comes back unchanged.
            if (s.Length < maxLength)
                return s;

            return s.Substring(0, maxLength);
        }

        protected new LineDisplay Device
        {
            get
            {
                return (LineDisplay)base.Device;
            }
        }

        public string IdleDisplayText
        {
            get { return idleDisplayText; }
            set
            {
                // The marquee is restarted only when the text really changes while it is running.
                // Otherwise the new text is shown on the next DisplayIdleText.
                bool isChanged = (idleDisplayText != value && IsDisplayingIdleText);

                idleDisplayText = value;
                if (isChanged)
                {
                    StopIdleText();
                    DisplayIdleText();
                }
            }
        }

        private bool IsDisplayingIdleText
        {
            get;
            set;
        }

        public int MarqueeScrollSpeed
        {
            get { return marqueeScrollSpeed; }
            private set { marqueeScrollSpeed = value; }
        }


    }
}
