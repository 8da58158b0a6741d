/*
 * Defines a protobuf-net list message holding repeated PriorityData entries, and the PriorityData
 * message itself with a numeric ID, a name, an optional appearance and a visibility flag. Both
 * classes keep unknown fields through their extension objects, so those fields round-trip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name = @"PriorityDataList")]
    public class PriorityDataList : IExtensible
    {
        public PriorityDataList() { }

        private readonly List<PriorityData> _Priorities = new List<PriorityData>();
        /// <summary>
        /// The list lives under tag 2; changing that number would leave stored priorities unread.
        /// </summary>
        [ProtoMember(2, Name = @"Priorities", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<PriorityData> Priorities
        {
            get { return _Priorities; }
        }
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
    [Serializable, ProtoContract(Name = @"PriorityData")]
    public class PriorityData : IExtensible
    {
        public PriorityData() {}

        /// <summary>
        /// ID starts at 10, and 10 is also the DefaultValue, so an entry with ID 10 writes no field
        /// and reads back as 10 from the initializer. TaskData.Priority has the same default
        /// number.
        /// </summary>
        private int _ID = 10;
        [ProtoMember(1, IsRequired = false, Name = @"ID", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(10)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Name = "";
        [ProtoMember(2, IsRequired = false, Name = @"Name", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private AppearanceData _Appearance = null;
        [ProtoMember(3, IsRequired = false, Name = @"Appearance", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public AppearanceData Appearance
        {
            get { return _Appearance; }
            set { _Appearance = value; }
        }

        /// <summary>
        /// Visible is true unless set, so only false reaches the wire.
        /// </summary>
        private bool _Visible = true;
        [ProtoMember(4, IsRequired = false, Name = @"Visible", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
}
