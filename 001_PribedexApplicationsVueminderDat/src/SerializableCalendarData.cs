/*
 * Wraps a CalendarData so it can pass through .NET runtime serialization. GetObjectData encodes it
 * with protobuf-net and stores the bytes under the "CalendarData" key. The serialization
 * constructor reads that key back and decodes a new CalendarData. The two key strings must stay
 * identical.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable]
    public class SerializableCalendarData : ISerializable
    {
        private CalendarData m_data;
        public CalendarData Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        public SerializableCalendarData(CalendarData data)
        {
            m_data = data;
        }

        /// <summary>
        /// The formatter uses this constructor when reading; the one-argument constructor is for
        /// wrapping an existing object.
        /// </summary>
        public SerializableCalendarData(SerializationInfo info, StreamingContext context)
        {
            byte[] buffer;
            buffer = (byte[])info.GetValue("CalendarData", typeof(byte[]));
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                m_data = Serializer.Deserialize<CalendarData>(ms);
                ms.Close();
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize<CalendarData>(ms, m_data);
                info.AddValue("CalendarData", ms.ToArray());
                ms.Close();
            }
        }
    }
}
