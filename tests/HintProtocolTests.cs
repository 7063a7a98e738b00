/*
 * Checks how HintProtocol rewrites <--time:...--> markers. The time inside a marker is read as
 * UTC, converted to local time and written back in the shape it came in, with the text around it
 * kept. Unknown markers and blank text give an empty string instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using Evritra.Voice.Notification;
using Xunit;

namespace Evritra.Voice.Notification.Tests
{
    public class HintProtocolTests
    {
        [Fact]
        public void EachTimeFormBecomesLocalTimeInItsOwnFormat()
        {
            int year = DateTime.Now.Year;
            // Three shapes: hour and minute for today, month and day in the current year, and a
            // full date. Each tuple holds the marker, its UTC value and the format of the output.
            var forms = new[]
            {
                ("<--time:18:05-->", DateTime.Today.AddHours(18).AddMinutes(5), "HH:mm"),
                ("<--time:12月13日18:05-->", new DateTime(year, 12, 13, 18, 5, 0), "MM月dd日HH:mm"),
                ("<--time:2025年12月13日18:05-->", new DateTime(2025, 12, 13, 18, 5, 0), "yyyy年MM月dd日HH:mm"),
            };
            foreach (var (marker, utc, format) in forms)
            {
                // Example: 18:05 UTC on a UTC+8 machine becomes 02:05, so the first shape expects
                // "02:05".
                string local = DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime().ToString(format);
                Assert.True(HintProtocol.IsTimeProtocol("Due " + marker));
                Assert.Equal("Due " + local + "!", HintProtocol.GetTimeProtocolFormatText("Due " + marker + "!"));
            }
        }

        [Fact]
        public void OtherMarkersBadTimesAndBlankTextGiveEmptyText()
        {
            // Any <--name:value--> marker counts as a protocol, but a name other than time empties
            // the whole text, and so does blank input.
            Assert.True(HintProtocol.IsTimeProtocol("<--foo:bar-->"));
            Assert.Equal("", HintProtocol.GetTimeProtocolFormatText("Say <--foo:bar-->"));
            Assert.Equal("", HintProtocol.GetTimeProtocolFormatText("  "));

            // Captures the Trace output to catch the Logger line: an unreadable hour-minute time
            // removes only the marker and logs a parser error.
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            string text = HintProtocol.GetTimeProtocolFormatText("At <--time:99:99-->.");
            Trace.Listeners.Remove(listener);
            Assert.Equal("At .", text);
            Assert.Contains("HHMMTimeFormat parser error", log.ToString());
        }
    }
}
