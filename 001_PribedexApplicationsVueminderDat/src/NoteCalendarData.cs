/*
 * Describes a calendar of notes as one protobuf-net message. It holds a group name, a default
 * appearance and default note settings, a sequence counter, an identifier, a default pin-to-date
 * flag and sharing state. Unknown fields are kept through the extension object.
 */
using System;
using System.ComponentModel;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name=@"NoteCalendarData")]
    public class NoteCalendarData : IExtensible
    {
        public NoteCalendarData() {}
        
        /// <summary>
        /// The initializer and DefaultValue both read "My Notes". A name equal to that is skipped
        /// on write and restored by the initializer on read, so the two must change together.
        /// </summary>
        private string _GroupName = "My Notes";
        [ProtoMember(1, IsRequired = false, Name=@"GroupName", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("My Notes")]
        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }

        private AppearanceData _DefaultAppearance = null;
        [ProtoMember(2, IsRequired = false, Name=@"DefaultAppearance", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public AppearanceData DefaultAppearance
        {
            get { return _DefaultAppearance; }
            set { _DefaultAppearance = value; }
        }

        /// <summary>
        /// DefaultNoteSettings embeds a whole NoteData message; a null value is not written and
        /// reads back as null.
        /// </summary>
        private NoteData _DefaultNoteSettings = null;
        [ProtoMember(3, IsRequired = false, Name=@"DefaultNoteSettings", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public NoteData DefaultNoteSettings
        {
            get { return _DefaultNoteSettings; }
            set { _DefaultNoteSettings = value; }
        }


        /// <summary>
        /// A long counter written as a varint; 0 is the default and is omitted.
        /// </summary>
        private long _Sequence;
        [ProtoMember(4, IsRequired = false, Name=@"Sequence", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        private string _CalendarID = "";
        [ProtoMember(5, IsRequired = false, Name=@"CalendarID", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string CalendarID
        {
            get { return _CalendarID; }
            set { _CalendarID = value; }
        }

        /// <summary>
        /// Defaults to true, so only false is written. Changing the initializer alone would turn
        /// every stored absence into the new value.
        /// </summary>
        private bool _DefaultPinToDate = true;
        [ProtoMember(6, IsRequired = false, Name=@"DefaultPinToDate", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool DefaultPinToDate
        {
            get { return _DefaultPinToDate; }
            set { _DefaultPinToDate = value; }
        }

        /// <summary>
        /// IsShared and Sharing are separate fields, and nothing in this class keeps them
        /// consistent with each other.
        /// </summary>
        private bool _IsShared;
        [ProtoMember(7, IsRequired = false, Name=@"IsShared", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool IsShared
        {
            get { return _IsShared; }
            set { _IsShared = value; }
        }

        private SharedCalendarSettings _Sharing = null;
        [ProtoMember(8, IsRequired = false, Name=@"Sharing", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public SharedCalendarSettings Sharing
        {
            get { return _Sharing; }
            set { _Sharing = value; }
        }
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
}
