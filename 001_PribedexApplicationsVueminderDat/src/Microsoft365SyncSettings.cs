/*
 * Stores the settings of one calendar sync link as a protobuf-net message: identifiers, account
 * name, last-sync time, frequency, direction, past and future ranges as text, inclusion flags,
 * calendar kind and a delta token. Several members start with non-empty defaults, and each field
 * initializer must equal its DefaultValue attribute. protobuf-net omits values equal to the
 * attribute when writing, and on reading a missing member keeps whatever the initializer set. The
 * two nested enums supply the direction and calendar kind. Unknown field numbers are kept through
 * IExtensible so they are not lost on rewrite.
 */
using System;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable]
    [ProtoBuf.ProtoContract(Name = "Microsoft365SyncSettings")]
    public class Microsoft365SyncSettings : ProtoBuf.IExtensible
    {
        private string _Id = "";

        [ProtoBuf.ProtoMember(1, IsRequired = false, Name = "Id", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private string _GroupId = "";

        [ProtoBuf.ProtoMember(2, IsRequired = false, Name = "GroupId", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string GroupId
        {
            get { return _GroupId; }
            set { _GroupId = value; }
        }

        private string _AccountName = "";

        [ProtoBuf.ProtoMember(3, IsRequired = false, Name = "AccountName", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AccountName
        {
            get { return _AccountName; }
            set { _AccountName = value; }
        }

        private long _LastSyncTicks = 0L;

        [ProtoBuf.ProtoMember(4, IsRequired = false, Name = "LastSyncTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long LastSyncTicks
        {
            get { return _LastSyncTicks; }
            set { _LastSyncTicks = value; }
        }

        /// <summary>
        /// Keep the initializer and the attribute in step. If only the initializer became
        /// "Manually", then setting "Automatically" would be skipped on write and read back as
        /// "Manually".
        /// </summary>
        private string _Frequency = "Automatically";

        [ProtoBuf.ProtoMember(5, IsRequired = false, Name = "Frequency", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("Automatically")]
        public string Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }

        /// <summary>
        /// An enum is written as the varint of its numeric value. BIDIRECTIONAL is 0 and equals the
        /// default, so it is never written and an absent field 6 reads as BIDIRECTIONAL.
        /// </summary>
        private SyncDirectionType _SyncDirection = SyncDirectionType.BIDIRECTIONAL;

        [ProtoBuf.ProtoMember(6, IsRequired = false, Name = "SyncDirection", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(SyncDirectionType.BIDIRECTIONAL)]
        public SyncDirectionType SyncDirection
        {
            get { return _SyncDirection; }
            set { _SyncDirection = value; }
        }

        /// <summary>
        /// The ranges are free text with no parsing here, so whatever reads them defines the
        /// accepted format. An empty or unexpected string is stored as-is.
        /// </summary>
        private string _SyncRangePast = "3 months";

        [ProtoBuf.ProtoMember(7, IsRequired = false, Name = "SyncRangePast", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("3 months")]
        public string SyncRangePast
        {
            get { return _SyncRangePast; }
            set { _SyncRangePast = value; }
        }

        private string _SyncRangeFuture = "1 year";

        [ProtoBuf.ProtoMember(8, IsRequired = false, Name = "SyncRangeFuture", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("1 year")]
        public string SyncRangeFuture
        {
            get { return _SyncRangeFuture; }
            set { _SyncRangeFuture = value; }
        }

        /// <summary>
        /// With true as the default, only false is written. Data that lacks field 9 therefore reads
        /// back as true, not false.
        /// </summary>
        private bool _IncludeContacts = true;

        [ProtoBuf.ProtoMember(9, IsRequired = false, Name = "IncludeContacts", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool IncludeContacts
        {
            get { return _IncludeContacts; }
            set { _IncludeContacts = value; }
        }

        private bool _IncludeReminders = true;

        [ProtoBuf.ProtoMember(10, IsRequired = false, Name = "IncludeReminders", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool IncludeReminders
        {
            get { return _IncludeReminders; }
            set { _IncludeReminders = value; }
        }

        /// <summary>
        /// A plain int, written as a varint only when non-zero. Nothing in this class limits its
        /// range.
        /// </summary>
        private int _ExcludeOlderEvents = 0;

        [ProtoBuf.ProtoMember(11, IsRequired = false, Name = "ExcludeOlderEvents", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int ExcludeOlderEvents
        {
            get { return _ExcludeOlderEvents; }
            set { _ExcludeOlderEvents = value; }
        }

        /// <summary>
        /// The Value numbers are what gets stored, so swapping CALENDAR and GROUP would silently
        /// change the meaning of existing data.
        /// </summary>
        [ProtoBuf.ProtoContract(Name = "CalendarType")]
        public enum CalendarType
        {
            [ProtoBuf.ProtoEnum(Name = "CALENDAR", Value = 0)]
            CALENDAR = 0,
            [ProtoBuf.ProtoEnum(Name = "GROUP", Value = 1)]
            GROUP = 1,
        }

        /// <summary>
        /// The wire values 0 and 1 must stay fixed for the same reason. BIDIRECTIONAL at 0 doubles
        /// as the default that is never written.
        /// </summary>
        [ProtoBuf.ProtoContract(Name = "SyncDirectionType")]
        public enum SyncDirectionType
        {
            [ProtoBuf.ProtoEnum(Name = "BIDIRECTIONAL", Value = 0)]
            BIDIRECTIONAL = 0,
            [ProtoBuf.ProtoEnum(Name = "MICROSOFT_365_TO_VUEMINDER", Value = 1)]
            MICROSOFT_365_TO_VUEMINDER = 1,
        }

        /// <summary>
        /// Although it is declared after the nested enums, this member's wire identity comes only
        /// from its field number 12, not from its position in the class.
        /// </summary>
        private CalendarType _Type = CalendarType.CALENDAR;

        [ProtoBuf.ProtoMember(12, IsRequired = false, Name = "Type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(CalendarType.CALENDAR)]
        public CalendarType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// An opaque string passed through unchanged. "" is the default and is not written, so a
        /// cleared token and a never-set one cannot be told apart after a round trip.
        /// </summary>
        private string _DeltaToken = "";

        [ProtoBuf.ProtoMember(13, IsRequired = false, Name = "DeltaToken", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string DeltaToken
        {
            get { return _DeltaToken; }
            set { _DeltaToken = value; }
        }

        /// <summary>
        /// Remains null until protobuf-net meets an unknown field or an extension is requested, so
        /// readers of it must allow null.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// The Extensible helper allocates the storage only when createIfMissing is true. Because
        /// the implementation is explicit, it is not part of the public surface of the class.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
