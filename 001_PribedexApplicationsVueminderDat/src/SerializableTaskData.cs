/*
 * Two ISerializable wrappers, one for TaskCalendarData and one for TaskData, carry those
 * protobuf-net objects through .NET runtime serialization. In GetObjectData, each one encodes its
 * object into a byte array under a fixed key. Its serialization constructor reads the array under
 * the same key and decodes a fresh object from it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable]
    public class SerializableTaskCalendarData : ISerializable
    {
        private TaskCalendarData m_data;
        public TaskCalendarData Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        public SerializableTaskCalendarData(TaskCalendarData data)
        {
            m_data = data;
        }

        /// <summary>
        /// Reads the bytes stored under "TaskCalendarData"; the cast fails if the stored value is
        /// not a byte array.
        /// </summary>
        public SerializableTaskCalendarData(SerializationInfo info, StreamingContext context)
        {
            byte[] buffer;
            buffer = (byte[])info.GetValue("TaskCalendarData", typeof(byte[]));
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                m_data = Serializer.Deserialize<TaskCalendarData>(ms);
                ms.Close();
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The whole task calendar is encoded before storing, so the runtime serializer
                // sees only one byte array.
                Serializer.Serialize<TaskCalendarData>(ms, m_data);
                info.AddValue("TaskCalendarData", ms.ToArray());
                ms.Close();
            }
        }
    }

    [Serializable]
    public class SerializableTaskData : ISerializable
    {
        private TaskData m_data;
        public TaskData Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        public SerializableTaskData(TaskData data)
        {
            m_data = data;
        }

        /// <summary>
        /// Follows the same steps as the calendar wrapper, under the "TaskData" key.
        /// </summary>
        public SerializableTaskData(SerializationInfo info, StreamingContext context)
        {
            byte[] buffer;
            buffer = (byte[])info.GetValue("TaskData", typeof(byte[]));
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                m_data = Serializer.Deserialize<TaskData>(ms);
                ms.Close();
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Subtasks nest inside the encoded TaskData, so the full task tree travels in this
                // one array.
                Serializer.Serialize<TaskData>(ms, m_data);
                info.AddValue("TaskData", ms.ToArray());
                ms.Close();
            }
        }
    }
}
