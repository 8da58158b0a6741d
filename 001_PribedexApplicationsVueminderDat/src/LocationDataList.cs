/*
 * Defines a protobuf-net list message that wraps a repeated LocationData field, and the
 * LocationData message itself with a name, an optional appearance and a visibility flag. Both
 * classes keep unknown fields through their extension object, so data written with extra tags
 * round-trips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name = @"LocationDataList")]
    public class LocationDataList : IExtensible
    {
        public LocationDataList() { }

        private readonly List<LocationData> _Locations = new List<LocationData>();
        /// <summary>
        /// Tag 3 is the wire number for the list, and stored data is read by tag, so changing it
        /// would leave existing locations unread.
        /// </summary>
        [ProtoMember(3, Name = @"Locations", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<LocationData> Locations
        {
            get { return _Locations; }
        }
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
    [Serializable, ProtoContract(Name = @"LocationData")]
    public class LocationData : IExtensible
    {
        public LocationData() {}

        /// <summary>
        /// The initializer must match the DefaultValue. protobuf-net skips a value equal to it on
        /// write, and a missing field leaves the initializer in place, so a Name of "Default"
        /// writes nothing and reads back as "Default".
        /// </summary>
        private string _Name = "Default";
        [ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(@"Default")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private AppearanceData _Appearance = null;
        [ProtoMember(2, IsRequired = false, Name = @"Appearance", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public AppearanceData Appearance
        {
            get { return _Appearance; }
            set { _Appearance = value; }
        }

        private bool _Visible = true;
        [ProtoMember(3, IsRequired = false, Name = @"Visible", DataFormat = ProtoBuf.DataFormat.Default)]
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
