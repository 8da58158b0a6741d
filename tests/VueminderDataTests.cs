/*
 * Checks that a CalendarData wrapped in SerializableCalendarData comes back with its ID, group
 * name and visibility after a BinaryFormatter round trip through memory.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Pribedex.Applications.Vueminder.Data;
using Xunit;

namespace PrintableCal.Tests
{
    public class VueminderDataTests
    {
        [Fact]
        public void SerializableCalendarDataTravelsThroughDotNetSerialization()
        {
            var data = new CalendarData { CalendarID = "cal-1", GroupName = "Work", Visible = true };
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, new SerializableCalendarData(data));
                // Deserialize reads from the current position, which Serialize left at the end, so
                // the stream is rewound first.
                stream.Position = 0;
                var read = ((SerializableCalendarData)formatter.Deserialize(stream)).Data;
                Assert.Equal("cal-1", read.CalendarID);
                Assert.Equal("Work", read.GroupName);
                Assert.True(read.Visible);
            }
        }
    }
}
