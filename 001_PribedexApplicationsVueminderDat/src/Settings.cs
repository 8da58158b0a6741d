/*
 * Declares protobuf-net message contracts for persisted settings and data lists: sync options for
 * Exchange and for Google, defaults for new events, a program launch command, and lists of
 * categories and contacts. Each class is a plain set of properties over private fields. The
 * ProtoMember number on each property is its field tag in the stream, and the field initializer is
 * the value the property keeps when that tag is absent. Nested message properties such as
 * RunProgram link the classes into one tree that protobuf-net walks recursively. Every class also
 * implements IExtensible, so fields it does not recognize are kept and written back out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
    /// <summary>
    /// Options for one Exchange sync connection, stored as the ExchangeSyncSettings message with
    /// tags 1 through 16. A property equal to its DefaultValue attribute is left out of the stream,
    /// so an instance holding only defaults serializes to no fields at all.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ExchangeSyncSettings")]
    public class ExchangeSyncSettings : IExtensible
    {
        /// <summary>
        /// Field initializers and DefaultValue attributes must agree. protobuf-net omits a value
        /// equal to the DefaultValue, and on read it leaves an absent field at whatever the
        /// initializer set. If the two differed, a value equal to the attribute would come back as
        /// the initializer value after one round trip.
        /// </summary>
        private string _ParentFolderId = @"";

        /// <summary>
        /// Tag 1 identifies this field in stored data. Renumbering or reusing a tag makes
        /// previously saved settings decode into the wrong property.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ParentFolderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ParentFolderId
        {
            get { return _ParentFolderId; }
            // Assigning null is allowed, but protobuf-net writes nothing for a null string. After
            // a round trip the property reads back as the initializer value, here an empty string.
            set { _ParentFolderId = value; }
        }
        private string _DisplayName = "";

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"DisplayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }
        private long _LastSyncTicks;

        /// <summary>
        /// TwosComplement writes the long as a plain varint, so non-negative tick counts stay
        /// compact while a negative value takes ten bytes. The default of 0 is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"LastSyncTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long LastSyncTicks
        {
            get { return _LastSyncTicks; }
            set { _LastSyncTicks = value; }
        }
        /// <summary>
        /// Frequency is free text that this class does not check. Any string round-trips, and a
        /// null comes back as Automatically because the null is not written.
        /// </summary>
        private string _Frequency = @"Automatically";

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Frequency", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("Automatically")]
        public string Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }

        /// <summary>
        /// Stored as the enum's wire value, 0 or 1, taken from the ProtoEnum attributes below.
        /// BIDIRECTIONAL is both the initializer and the DefaultValue, so a bidirectional setting
        /// is omitted from the stream.
        /// </summary>
        private SyncDirectionType _SyncDirection = SyncDirectionType.BIDIRECTIONAL;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"SyncDirection", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(SyncDirectionType.BIDIRECTIONAL)]
        public ExchangeSyncSettings.SyncDirectionType SyncDirection
        {
            get { return _SyncDirection; }
            set { _SyncDirection = value; }
        }
        /// <summary>
        /// The sync ranges are kept as text, such as the defaults 3 months and 1 year. This class
        /// neither parses nor validates them.
        /// </summary>
        private string _SyncRangePast = "3 months";

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"SyncRangePast", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("3 months")] 
        public string SyncRangePast
        {
            get { return _SyncRangePast; }
            set { _SyncRangePast = value; }
        }
        private string _SyncRangeFuture = "1 year";

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"SyncRangeFuture", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("1 year")]
        public string SyncRangeFuture
        {
            get { return _SyncRangeFuture; }
            set { _SyncRangeFuture = value; }
        }
        private string _MailboxName = "";

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"MailboxName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string MailboxName
        {
            get { return _MailboxName; }
            set { _MailboxName = value; }
        }
        private string _ServerUrl = "";

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"ServerUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ServerUrl
        {
            get { return _ServerUrl; }
            set { _ServerUrl = value; }
        }

        /// <summary>
        /// A default of true is the reverse of the CLR default, so the initializer is required. A
        /// true value is never written, so without the initializer a missing field would read back
        /// as false.
        /// </summary>
        private bool _UseDefaultCredentials = true;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"UseDefaultCredentials", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool UseDefaultCredentials
        {
            get { return _UseDefaultCredentials; }
            set { _UseDefaultCredentials = value; }
        }
        private string _Username = "";

        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"Username", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }
        /// <summary>
        /// The string is stored exactly as assigned; this class neither encrypts nor decrypts it.
        /// </summary>
        private string _PasswordEncrypted = "";

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"PasswordEncrypted", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string PasswordEncrypted
        {
            get { return _PasswordEncrypted; }
            set { _PasswordEncrypted = value; }
        }
        private string _Domain = "";

        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"Domain", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Domain
        {
            get { return _Domain; }
            set { _Domain = value; }
        }
        /// <summary>
        /// SyncState and FolderId are strings this class passes through unchanged, each defaulting
        /// to empty.
        /// </summary>
        private string _SyncState = "";

        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"SyncState", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SyncState
        {
            get { return _SyncState; }
            set { _SyncState = value; }
        }
        private string _FolderId = "";

        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"FolderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FolderId
        {
            get { return _FolderId; }
            set { _FolderId = value; }
        }
        private bool _IncludeContacts = true;

        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"IncludeContacts", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool IncludeContacts
        {
            get { return _IncludeContacts; }
            set { _IncludeContacts = value; }
        }

        /// <summary>
        /// The ProtoEnum Value numbers are what the stream holds, so they must stay fixed even if
        /// member names change. A new member needs a new, unused number.
        /// </summary>
        [ProtoContract(Name = @"SyncDirectionType")]
        public enum SyncDirectionType
        {

            [ProtoEnum(Name = @"BIDIRECTIONAL", Value = 0)]
            BIDIRECTIONAL = 0,

            [ProtoEnum(Name = @"EXCHANGE_TO_VUEMINDER", Value = 1)]
            EXCHANGE_TO_VUEMINDER = 1
        }
      
        /// <summary>
        /// Holds fields read from the stream that this contract has no property for.
        /// GetExtensionObject creates it on demand when createIfMissing is true, so data written
        /// with extra tags survives being read and written back by this class.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Options for one Google calendar sync, stored as the GoogleSyncSettings message with tags 1
    /// through 13. Unlike ExchangeSyncSettings, it records the last sync both as text (LastSync,
    /// default Never) and as ticks (LastSyncTicks, default -1). It also keeps SyncDirection as a
    /// bare int rather than an enum.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GoogleSyncSettings")]
    public class GoogleSyncSettings : IExtensible
    {
        private string _LastSync = "Never";

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"LastSync", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("Never")]
        public string LastSync
        {
            get { return _LastSync; }
            set { _LastSync = value; }
        }
        private string _Frequency = @"Automatically";

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Frequency", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("Automatically")]
        public string Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }
        private string _CalendarAddress = "";

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"CalendarAddress", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string CalendarAddress
        {
            get { return _CalendarAddress; }
            set { _CalendarAddress = value; }
        }

        /// <summary>
        /// SyncDirection here is an int with default 2, not the ExchangeSyncSettings enum. Values
        /// cannot move between the two classes without a cast, and this class places no limit on
        /// the number stored.
        /// </summary>
        private int _SyncDirection = 2;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"SyncDirection", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(2)]
        public int SyncDirection
        {
            get { return _SyncDirection; }
            set { _SyncDirection = value; }
        }
        /// <summary>
        /// An int with default 365. A negative value is accepted and, as a sign-extended varint, is
        /// written in ten bytes.
        /// </summary>
        private int _ExcludeOlderEvents = 365;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"ExcludeOlderEvents", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(365)]
        public int ExcludeOlderEvents
        {
            get { return _ExcludeOlderEvents; }
            set { _ExcludeOlderEvents = value; }
        }
        /// <summary>
        /// Having no initializer and a DefaultValue of false agree, so false is omitted and a
        /// missing field reads as false.
        /// </summary>
        private bool _ApplyDefaultsToNewEvents;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ApplyDefaultsToNewEvents", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool ApplyDefaultsToNewEvents
        {
            get { return _ApplyDefaultsToNewEvents; }
            set { _ApplyDefaultsToNewEvents = value; }
        }
        private bool _IncludeReminders = true;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"IncludeReminders", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool IncludeReminders
        {
            get { return _IncludeReminders; }
            set { _IncludeReminders = value; }
        }

        /// <summary>
        /// Enum members 0 to 3 map directly to wire numbers. UNSPECIFIED at 0 is the default and is
        /// not written.
        /// </summary>
        private DefaultReminderType _DefaultReminder = DefaultReminderType.UNSPECIFIED;

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"DefaultReminder", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(DefaultReminderType.UNSPECIFIED)]
        public GoogleSyncSettings.DefaultReminderType DefaultReminder
        {
            get { return _DefaultReminder; }
            set { _DefaultReminder = value; }
        }

        [ProtoContract(Name = @"DefaultReminderType")]
        public enum DefaultReminderType
        {

            [ProtoEnum(Name = @"UNSPECIFIED", Value = 0)]
            UNSPECIFIED = 0,

            [ProtoEnum(Name = @"ALERT", Value = 1)]
            ALERT = 1,

            [ProtoEnum(Name = @"EMAIL", Value = 2)]
            EMAIL = 2,

            [ProtoEnum(Name = @"SMS", Value = 3)]
            SMS = 3
        }

        /// <summary>
        /// Keep the initializer at -1 to match the DefaultValue. Because -1 is omitted, removing
        /// the initializer would make an unset value read back as 0. A tick count of 0 is written
        /// explicitly because it differs from the default.
        /// </summary>
        private long _LastSyncTicks = -1;

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"LastSyncTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(-1L)]
        public long LastSyncTicks
        {
            get { return _LastSyncTicks; }
            set { _LastSyncTicks = value; }
        }
        /// <summary>
        /// Nested messages default to null and are written only when set. After reading data
        /// without tag 10 this property stays null, so code reading Authentication has to allow for
        /// null.
        /// </summary>
        private AuthenticationSettings _Authentication = null;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"Authentication", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public AuthenticationSettings Authentication
        {
            get { return _Authentication; }
            set { _Authentication = value; }
        }
        private string _EmailAddress = "";

        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"EmailAddress", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = value; }
        }
        /// <summary>
        /// A null token is not written, and because the initializer is also null it reads back as
        /// null.
        /// </summary>
        private byte[] _EncryptedToken = null;

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"EncryptedToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] EncryptedToken
        {
            get { return _EncryptedToken; }
            set { _EncryptedToken = value; }
        }

        /// <summary>
        /// SyncColor follows the same true-by-default rule as the other flags: only false is ever
        /// written to the stream.
        /// </summary>
        private bool _SyncColor = true;

        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"SyncColor", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool SyncColor
        {
            get { return _SyncColor; }
            set { _SyncColor = value; }
        }

        /// <summary>
        /// The same unknown-field store as in ExchangeSyncSettings; each instance keeps its own.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Starting values for new events, stored as the EventDefaultSettings message with tags 1
    /// through 11. It embeds an optional RunProgramSettings and an optional EventData, both null
    /// until assigned.
    /// </summary>
    [Serializable, ProtoContract(Name = @"EventDefaultSettings")]
    public class EventDefaultSettings : IExtensible
    {
        /// <summary>
        /// EventLength and ReminderTime are free text with the defaults 1 hour and 15 minutes.
        /// Nothing here converts them into durations.
        /// </summary>
        private string _EventLength = "1 hour";

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"EventLength", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("1 hour")]
        public string EventLength
        {
            get { return _EventLength; }
            set { _EventLength = value; }
        }
        private string _ReminderTime = "15 minutes";

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"ReminderTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("15 minutes")]
        public string ReminderTime
        {
            get { return _ReminderTime; }
            set { _ReminderTime = value; }
        }
        /// <summary>
        /// A null RunProgram puts no tag 3 in the stream. Assigning an empty RunProgramSettings
        /// instead writes a zero-length nested message, which reads back as a new instance rather
        /// than null.
        /// </summary>
        private RunProgramSettings _RunProgram = null;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"RunProgram", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public RunProgramSettings RunProgram
        {
            get { return _RunProgram; }
            set { _RunProgram = value; }
        }
        private EventData _Data = null;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public EventData Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// The two conflict flags default differently: the label to true and the popup to false.
        /// Each initializer matches its DefaultValue, so both round-trip.
        /// </summary>
        private bool _ShowConflictWarningLabel = true;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"ShowConflictWarningLabel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool ShowConflictWarningLabel
        {
            get { return _ShowConflictWarningLabel; }
            set { _ShowConflictWarningLabel = value; }
        }
        private bool _ShowConflictWarningPopup;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ShowConflictWarningPopup", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool ShowConflictWarningPopup
        {
            get { return _ShowConflictWarningPopup; }
            set { _ShowConflictWarningPopup = value; }
        }

        /// <summary>
        /// Starts at -1, matching the DefaultValue, so an unset start time is not written. Setting
        /// it to 0 writes tag 7 with value 0, because 0 is not the default.
        /// </summary>
        private long _EventStartTimeTicks = -1;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"EventStartTimeTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(-1L)]
        public long EventStartTimeTicks
        {
            get { return _EventStartTimeTicks; }
            set { _EventStartTimeTicks = value; }
        }
        private string _Location = "";

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"Location", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }
        private string _Title = "";

        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// Uses the nested RecurrencePatternType below. NONE, wire value 0, is the default and is
        /// omitted.
        /// </summary>
        private RecurrencePatternType _RecurrenceType = RecurrencePatternType.NONE;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"RecurrenceType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(RecurrencePatternType.NONE)]
        public RecurrencePatternType RecurrenceType
        {
            get { return _RecurrenceType; }
            set { _RecurrenceType = value; }
        }

        /// <summary>
        /// Stays false unless set; false matches the DefaultValue, so only true is written.
        /// </summary>
        private bool _ShowOccurrenceNumbers = false;

        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"ShowOccurrenceNumbers", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool ShowOccurrenceNumbers
        {
            get { return _ShowOccurrenceNumbers; }
            set { _ShowOccurrenceNumbers = value; }
        }

        /// <summary>
        /// Seven patterns with wire values 0 through 6. The EXPLICIT and CALC variants of monthly
        /// and yearly are separate numbers, and each must keep its value for stored data to decode
        /// to the same pattern.
        /// </summary>
        [ProtoContract(Name = @"RecurrencePatternType")]
        public enum RecurrencePatternType
        {

            [ProtoEnum(Name = @"NONE", Value = 0)]
            NONE = 0,

            [ProtoEnum(Name = @"DAILY", Value = 1)]
            DAILY = 1,

            [ProtoEnum(Name = @"WEEKLY", Value = 2)]
            WEEKLY = 2,

            [ProtoEnum(Name = @"MONTHLY_EXPLICIT", Value = 3)]
            MONTHLY_EXPLICIT = 3,

            [ProtoEnum(Name = @"MONTHLY_CALC", Value = 4)]
            MONTHLY_CALC = 4,

            [ProtoEnum(Name = @"YEARLY_EXPLICIT", Value = 5)]
            YEARLY_EXPLICIT = 5,

            [ProtoEnum(Name = @"YEARLY_CALC", Value = 6)]
            YEARLY_CALC = 6
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }


    /// <summary>
    /// Holds a command and its parameters as two separate strings, both empty by default. This
    /// class does not run, join or check them.
    /// </summary>
    [Serializable, ProtoContract(Name = @"RunProgramSettings")]
    public class RunProgramSettings : IExtensible
    {
        private string _Command = "";

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Command", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        private string _Parameters = "";

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Parameters", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A wrapper message holding the categories as repeated tag 1.
    /// </summary>
    [Serializable, ProtoContract(Name = @"CategoryDataList")]
    public class CategoryDataList : IExtensible
    {
        /// <summary>
        /// The list is created once and has no setter. protobuf-net fills it by adding each decoded
        /// item to this existing instance, so reading into an object that already holds categories,
        /// as a merge does, appends rather than replaces. An empty list writes nothing, and
        /// Categories is never null.
        /// </summary>
        private readonly List<CategoryData> _Categories = new List<CategoryData>();

        [global::ProtoBuf.ProtoMember(1, Name = @"Categories", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<CategoryData> Categories
        {
            get { return _Categories; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One category: a name defaulting to Default, an optional appearance and a visibility flag
    /// defaulting to true.
    /// </summary>
    [Serializable, ProtoContract(Name = @"CategoryData")]
    public class CategoryData : IExtensible
    {
        /// <summary>
        /// Default is both the initializer and the DefaultValue, so a category actually named
        /// Default is stored with no name field and still reads back as Default.
        /// </summary>
        private string _Name = "Default";

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("Default")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private AppearanceData _Appearance = null;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Appearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(null)]
        public AppearanceData Appearance
        {
            get { return _Appearance; }
            set { _Appearance = value; }
        }
        private bool _Visible = true;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Visible", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Holds the contacts, the distribution lists and two sync timestamps. Members are declared in
    /// a different order from their tags, with 4 and 5 before 1 to 3. Only the tag numbers identify
    /// fields in the stream, so reordering declarations is harmless but renumbering is not.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ContactDataList")]
    public class ContactDataList : IExtensible
    {
        /// <summary>
        /// No initializer and default(long) both give 0, so a zero SyncTimeTicks is omitted.
        /// GoogleSyncTimeTicks below states the same 0 explicitly and behaves identically.
        /// </summary>
        private long _SyncTimeTicks;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"SyncTimeTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long SyncTimeTicks
        {
            get { return _SyncTimeTicks; }
            set { _SyncTimeTicks = value; }
        }
        private long _GoogleSyncTimeTicks = 0;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"GoogleSyncTimeTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long GoogleSyncTimeTicks
        {
            get { return _GoogleSyncTimeTicks; }
            set { _GoogleSyncTimeTicks = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// The same read-only list pattern as CategoryDataList. Items are added into this instance
        /// during deserialization, and Contacts and DistributionLists are never null.
        /// </summary>
        private readonly List<ContactData> _Contacts = new List<ContactData>();

        [global::ProtoBuf.ProtoMember(1, Name = @"Contacts", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ContactData> Contacts
        {
            get { return _Contacts; }
        }
        /// <summary>
        /// Defaults to empty and, like the other strings, comes back empty if null was assigned
        /// before writing.
        /// </summary>
        private string _LastViewedFileAs = "";

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"LastViewedFileAs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string LastViewedFileAs
        {
            get { return _LastViewedFileAs; }
            set { _LastViewedFileAs = value; }
        }
        private readonly List<DistributionList> _DistributionLists = new List<DistributionList>();

        [global::ProtoBuf.ProtoMember(3, Name = @"DistributionLists", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<DistributionList> DistributionLists
        {
            get { return _DistributionLists; }
        }
    
    }

}
