/*
 * Tests LineDisplayHelper against the simulated two-row display and checks what it writes by
 * reading each row back with GetText. The constructor activates the display through
 * PosDeviceManager, whose device state is static. Dispose releases that state so the next test's
 * constructor can claim the same display again, since xUnit builds a new instance for each test.
 */
using System;
using DalroNia.Register.DeviceSupport;
using DalroNia.Register.DeviceSupport.DeviceHelpers;
using Microsoft.PointOfService;
using Xunit;

namespace DalroNia.Register.Tests
{
    /// <summary>
    /// LineDisplayHelper on the simulated two-line, twenty-column display.
    /// </summary>
    public class LineDisplayHelperTests : IDisposable
    {
        private readonly SimulatedLineDisplay display;
        private readonly LineDisplayHelper helper;

        public LineDisplayHelperTests()
        {
            PosDeviceManager.SetActiveDevice("LineDisplay", "SimulatedLineDisplay");
            display = (SimulatedLineDisplay)PosDeviceManager.GetActiveDevice<LineDisplay>();
            // The idle text is 29 characters long, and the window widths asserted in the marquee
            // test are built from that length.
            helper = new LineDisplayHelper(display, "Welcome to the DalroNia store", 1);
        }

        public void Dispose()
        {
            PosDeviceManager.ReleaseDevices();
        }

        [Fact]
        public void DisplaySimpleLine_RightAlignsAndKeepsTheEndOfAnOverlongText()
        {
            helper.DisplaySimpleLine(0, "Total 12.50", "right");
            helper.DisplaySimpleLine(1, "1234567890abcdefghijKLM", "right");
            Assert.Equal("         Total 12.50", display.GetText(0, 0));
            // The second text has 23 characters, so right alignment keeps its last 20 and drops
            // "123". The first text, of 11 characters, gets 9 spaces in front.
            Assert.Equal("4567890abcdefghijKLM", display.GetText(0, 1));

            helper.DisplaySimpleLine(0, "Left", "left");
            // Left alignment rewrites the whole row, so the padding clears the right-aligned text
            // written earlier.
            Assert.Equal("Left" + new string(' ', 16), display.GetText(0, 0));
        }

        [Fact]
        public void DisplaySideBySideLine_TruncatesTheChosenSide_LeavingOneColumnBetween()
        {
            helper.DisplaySideBySideLine(0, "Chocolate cake slice", "4.25", "left");
            helper.DisplaySideBySideLine(1, "Qty 3", "Chocolate cake slice", "right");
            // With the 4-character price and one separating column, the left side gets 20 - 4 - 1
            // = 15 characters, "Chocolate cake ", so two spaces stand before the price. In the
            // second row the right side gets 20 - 5 - 1 = 14 characters.
            Assert.Equal("Chocolate cake  4.25", display.GetText(0, 0));
            Assert.Equal("Qty 3 Chocolate cake", display.GetText(0, 1));

            // A right text wider than the display leaves no room on the left and keeps its start.
            helper.DisplaySideBySideLine(0, "Qty 3", "Chocolate cake slice, large", "left");
            Assert.Equal("Chocolate cake slice", display.GetText(0, 0));
        }

        [Fact]
        public void IdleText_RunsAsAMarqueeInAWideWindow_UntilOtherTextIsShown()
        {
            helper.DisplayIdleText();
            Assert.Equal(1, display.CurrentWindow);
            // The marquee window holds the text with one display width of spaces on each side, 29
            // + 2 × 20 = 69 columns.
            Assert.Equal(29 + 40, display.Columns);
            Assert.Equal(DisplayMarqueeType.Left, display.MarqueeType);
            Assert.Equal(new string(' ', 20) + "Welcome to the DalroNia store" + new string(' ', 20), display.GetText(1, 0));

            helper.DisplaySimpleLine(0, "Hello", "left");
            Assert.Equal(0, display.CurrentWindow);
            Assert.Equal(DisplayMarqueeType.None, display.MarqueeType);
            Assert.Equal("Hello" + new string(' ', 15), display.GetText(0, 0));

            // On a display of another width the viewport takes that width.
            PosDeviceManager.SetActiveDevice("LineDisplay", "SimulatedLineDisplay16");
            var narrow = (SimulatedLineDisplay)PosDeviceManager.GetActiveDevice<LineDisplay>();
            new LineDisplayHelper(narrow, "Welcome", 1).DisplayIdleText();
            Assert.Equal(16 + 32, narrow.Columns);
            // The 7-character text gets 16 spaces before and 25 after, filling the 48 = 16 + 32
            // columns.
            Assert.Equal(new string(' ', 16) + "Welcome" + new string(' ', 25), narrow.GetText(1, 0));
        }
    }
}
