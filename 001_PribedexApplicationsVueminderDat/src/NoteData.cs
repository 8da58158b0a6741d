/*
 * Defines the NoteData protobuf-net message for a single note, plus two ISerializable wrappers
 * that let a NoteCalendarData or a NoteData pass through .NET runtime serialization. When asked
 * for its data, each wrapper writes the protobuf form of its object into a memory stream and
 * stores the bytes under one key. Its deserialization constructor reads those bytes back under the
 * same key and rebuilds the object with protobuf-net. The key string in GetObjectData must match
 * the one in the constructor, or reading fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name=@"NoteData")]
    public class NoteData : IExtensible
    {
        public NoteData() {}
        
        private string _UID = "";
        [ProtoMember(1, IsRequired = false, Name=@"UID", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string UID
        {
            get { return _UID; }
            set { _UID = value; }
        }
        private long _TimeStampTicks;
        [ProtoMember(2, IsRequired = false, Name=@"TimeStampTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long TimeStampTicks
        {
            get { return _TimeStampTicks; }
            set { _TimeStampTicks = value; }
        }

        private string _Details = "";
        [ProtoMember(3, IsRequired = false, Name=@"Details", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Details
        {
            get { return _Details; }
            set { _Details = value; }
        }

        /// <summary>
        /// Categories and FileLinks are repeated string fields filled in place on read, and entries
        /// come back in the order they were written.
        /// </summary>
        private readonly List<string> _Categories = new List<string>();
        [ProtoMember(4, Name=@"Categories", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> Categories
        {
            get { return _Categories; }
        }

        /// <summary>
        /// ItemLinks is an optional nested ItemLinkData; null is not written, while a non-null
        /// instance is written even when all its lists are empty.
        /// </summary>
        private ItemLinkData _ItemLinks = null;
        [ProtoMember(5, IsRequired = false, Name=@"ItemLinks", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public ItemLinkData ItemLinks
        {
            get { return _ItemLinks; }
            set { _ItemLinks = value; }
        }
        
        private readonly List<string> _FileLinks = new List<string>();
        [ProtoMember(6, Name=@"FileLinks", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> FileLinks
        {
            get { return _FileLinks; }
        }

        private long _SequenceNumber;
        [ProtoMember(7, IsRequired = false, Name=@"SequenceNumber", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long SequenceNumber
        {
            get { return _SequenceNumber; }
            set { _SequenceNumber = value; }
        }

        private string _Creator = "";
        [ProtoMember(8, IsRequired = false, Name=@"Creator", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Creator
        {
            get { return _Creator; }
            set { _Creator = value; }
        }

        private AppearanceData _CustomAppearance = null;
        [ProtoMember(9, IsRequired = false, Name=@"CustomAppearance", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public AppearanceData CustomAppearance
        {
            get { return _CustomAppearance; }
            set { _CustomAppearance = value; }
        }

        /// <summary>
        /// Each CustomData entry is written as its own nested message under tag 10.
        /// </summary>
        private readonly List<CustomData> _CustomData = new List<CustomData>();
        [ProtoMember(10, Name=@"CustomData", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<CustomData> CustomData
        {
            get { return _CustomData; }
        }

        /// <summary>
        /// Locked defaults to false, so only true is written under tag 11.
        /// </summary>
        private bool _Locked = false;
        [ProtoMember(11, IsRequired = false, Name = @"Locked", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool Locked
        {
            get { return _Locked; }
            set { _Locked = value; }
        }
        
        /// <summary>
        /// Keeps unrecognised fields, so a note written with extra tags is not trimmed when read
        /// and saved again.
        /// </summary>
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }

    [Serializable]
    public class SerializableNoteCalendarData : ISerializable
    {
        private NoteCalendarData m_data;
        public NoteCalendarData Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        public SerializableNoteCalendarData(NoteCalendarData data)
        {
            m_data = data;
        }

        /// <summary>
        /// The runtime serializer calls this constructor. It casts the stored value to a byte array
        /// and decodes a NoteCalendarData from it, so the key must be the one GetObjectData used.
        /// </summary>
        public SerializableNoteCalendarData(SerializationInfo info, StreamingContext context)
        {
            byte[] buffer;
            buffer = (byte[])info.GetValue("NoteCalendarData", typeof(byte[]));
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                m_data = Serializer.Deserialize<NoteCalendarData>(ms);
                ms.Close();
            }
        }

        /// <summary>
        /// Encodes the wrapped object with protobuf-net and stores the byte array rather than the
        /// object graph, so the runtime serializer never walks NoteCalendarData itself.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize<NoteCalendarData>(ms, m_data);
                info.AddValue("NoteCalendarData", ms.ToArray());
                ms.Close();
            }
        }
    }

    [Serializable]
    public class SerializableNoteData : ISerializable
    {
        private NoteData m_data;
        public NoteData Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        public SerializableNoteData(NoteData data)
        {
            m_data = data;
        }

        /// <summary>
        /// Mirrors the calendar wrapper for a single note: it reads the bytes under "NoteData" and
        /// decodes them.
        /// </summary>
        public SerializableNoteData(SerializationInfo info, StreamingContext context)
        {
            byte[] buffer;
            buffer = (byte[])info.GetValue("NoteData", typeof(byte[]));
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                m_data = Serializer.Deserialize<NoteData>(ms);
                ms.Close();
            }
        }

        /// <summary>
        /// Stores the note's protobuf bytes under the same "NoteData" key that the constructor
        /// reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize<NoteData>(ms, m_data);
                info.AddValue("NoteData", ms.ToArray());
                ms.Close();
            }
        }
    }
}
