/*
 * Defines protobuf-net data contracts for reminder settings: popup and desktop alert options,
 * per-user reminder status, transmission recipients and voice-call options, and visibility flags.
 * The contracts link by reference. Popup and desktop settings each hold a list of ReminderStatus
 * entries and an optional SharedReminderSettings, and voice settings hold a list of
 * VoiceReminderTransmitWhen entries. The classes carry no logic. Each serialized member is a
 * field-backed property whose tag number, not its name, identifies it in stored data. Every class
 * also implements IExtensible, so fields it does not recognise are kept on read and written back
 * out.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
    /// <summary>
    /// Serialized members are tagged 1 to 13. The field declaration order differs from tag order:
    /// _ShowDescription is declared first but carries tag 7. protobuf-net writes fields in tag
    /// order, so reordering the fields is harmless, but changing a tag number makes previously
    /// stored data land in the wrong property or be dropped.
    /// </summary>
    [Serializable]
    [ProtoBuf.ProtoContractAttribute(Name = "PopupReminderSettings")]
    public class PopupReminderSettings : global::ProtoBuf.IExtensible
    {
        private bool _ShowDescription;
        private string _ShowReminderWhen = "";
        /// <summary>
        /// This list is readonly and created up front because Status has no setter. On read,
        /// protobuf-net fetches the list through the getter and adds each decoded ReminderStatus to
        /// it, so the list must exist before deserialization starts.
        /// </summary>
        private readonly List<Pribedex.Applications.Vueminder.Data.ReminderStatus> _Status = new List<Pribedex.Applications.Vueminder.Data.ReminderStatus>();
        private string _PicturePath = "";
        private string _MediaPath = "";
        private string _MediaRepeatCount = "";
        private string _URL = "";
        private Pribedex.Applications.Vueminder.Data.SharedReminderSettings _Sharing;
        private bool _ShowFileLinks;
        private bool _ShowItemLinks;
        private bool _PlayVoiceReminder;
        /// <summary>
        /// Each field initializer matches the DefaultValue on its property. That pairing is what
        /// makes omitted fields round-trip. A value equal to the DefaultValue is not written, and
        /// on read the constructor's initializer supplies it again. If only one of the two is
        /// changed, a stored template equal to the old default would come back as the new
        /// initializer instead.
        /// </summary>
        private string _VoiceReminderTemplate = "Reminder: [Title], [When]";
        /// <summary>
        /// No initializer, so the field starts as the enum's zero value. Whether that equals
        /// REPEAT_NONE depends on RepeatCountEnum, which decides whether an untouched instance has
        /// its repeat count omitted or written.
        /// </summary>
        private Pribedex.Applications.Vueminder.Data.RepeatCountEnum _VoiceReminderRepeatCount;

        /// <summary>
        /// With IsRequired false and DefaultValue "", an empty string is not written at all. A null
        /// is also skipped by protobuf-net. After a round trip, null comes back as "" because the
        /// initializer fills the gap.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = "ShowReminderWhen", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string ShowReminderWhen
        {
            get { return this._ShowReminderWhen; }
            set { this._ShowReminderWhen = value; }
        }
        /// <summary>
        /// A repeated field without IsRequired or DefaultValue. An empty list writes nothing, and
        /// each element is written as its own nested message under tag 2. Callers change the
        /// contents through the returned list; the reference itself cannot be replaced.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(2, Name = "Status", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<Pribedex.Applications.Vueminder.Data.ReminderStatus> Status
        {
            get { return this._Status; }
        }
        [ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = "PicturePath", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string PicturePath
        {
            get { return this._PicturePath; }
            set { this._PicturePath = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = "MediaPath", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string MediaPath
        {
            get { return this._MediaPath; }
            set { this._MediaPath = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = "MediaRepeatCount", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string MediaRepeatCount
        {
            get { return this._MediaRepeatCount; }
            set { this._MediaRepeatCount = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = "URL", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string URL
        {
            get { return this._URL; }
            set { this._URL = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = "ShowDescription", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowDescription
        {
            get { return this._ShowDescription; }
            set { this._ShowDescription = value; }
        }
        /// <summary>
        /// Null is the default, so a missing Sharing is not written and reads back as null. A
        /// nested message is copied into a new object on read. Two settings that shared one
        /// SharedReminderSettings instance before saving each get their own copy afterwards.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name = "Sharing", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public Pribedex.Applications.Vueminder.Data.SharedReminderSettings Sharing
        {
            get { return this._Sharing; }
            set { this._Sharing = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name = "ShowFileLinks", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowFileLinks
        {
            get { return this._ShowFileLinks; }
            set { this._ShowFileLinks = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name = "ShowItemLinks", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowItemLinks
        {
            get { return this._ShowItemLinks; }
            set { this._ShowItemLinks = value; }
        }

        [ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name = "PlayVoiceReminder", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool PlayVoiceReminder
        {
            get { return this._PlayVoiceReminder; }
            set { this._PlayVoiceReminder = value; }
        }

        [ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name = "VoiceReminderTemplate", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("Reminder: [Title], [When]")]
        public string VoiceReminderTemplate
        {
            get { return this._VoiceReminderTemplate; }
            set { this._VoiceReminderTemplate = value; }
        }
        /// <summary>
        /// TwosComplement writes the enum's numeric value as a plain varint. A non-negative member
        /// costs one byte for values up to 127.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name = "VoiceReminderRepeatCount", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(Pribedex.Applications.Vueminder.Data.RepeatCountEnum.REPEAT_NONE)]
        public Pribedex.Applications.Vueminder.Data.RepeatCountEnum VoiceReminderRepeatCount
        {
            get { return this._VoiceReminderRepeatCount; }
            set { this._VoiceReminderRepeatCount = value; }
        }
        /// <summary>
        /// Holds fields read from data whose tag numbers this class does not declare. Keeping it
        /// lets data written with extra tags keep those tags when the object is written back.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit IExtensible implementation. protobuf-net calls it with createIfMissing true
        /// when it meets an unknown tag, which allocates the store lazily. When createIfMissing is
        /// false and nothing unknown was read, it can return null.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A separate contract, so its tag numbers are independent of PopupReminderSettings. For
    /// example, Sharing is tag 8 there and tag 7 here, and the two classes cannot read each other's
    /// data interchangeably.
    /// </summary>
    [Serializable]
    [ProtoBuf.ProtoContractAttribute(Name = "DesktopAlertSettings")]
    public class DesktopAlertSettings : global::ProtoBuf.IExtensible
    {
        private string _ShowReminderWhen = "";
        private readonly List<Pribedex.Applications.Vueminder.Data.ReminderStatus> _Status = new List<Pribedex.Applications.Vueminder.Data.ReminderStatus>();
        /// <summary>
        /// Snooze delay and length are kept as free text such as "30 seconds" rather than as
        /// numbers or TimeSpan values. This class does no parsing or range checking, so any string,
        /// including an empty one, is accepted and stored.
        /// </summary>
        private string _AutoSnoozeDelay = "30 seconds";
        private string _AutoSnoozeLength = "5 minutes";
        private string _Thumbnail = "";
        /// <summary>
        /// Defaults to "Asterisk", matching the DefaultValue below. A Sound of "Asterisk" is
        /// therefore never written. Setting Sound to null also writes nothing, so it reads back as
        /// "Asterisk" rather than null.
        /// </summary>
        private string _Sound = "Asterisk";
        private Pribedex.Applications.Vueminder.Data.SharedReminderSettings _Sharing;
        private bool _PlayVoiceReminder;
        private string _VoiceReminderTemplate = "Reminder: [Title], [When]";
        private Pribedex.Applications.Vueminder.Data.RepeatCountEnum _VoiceReminderRepeatCount;
        private bool _LoopSoundFile;

        /// <summary>
        /// Same shape as the popup contract's ShowReminderWhen: tag 1, with empty and null values
        /// both omitted from the output.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = "ShowReminderWhen", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string ShowReminderWhen
        {
            get { return this._ShowReminderWhen; }
            set { this._ShowReminderWhen = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(2, Name = "Status", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<Pribedex.Applications.Vueminder.Data.ReminderStatus> Status
        {
            get { return this._Status; }
        }
        [ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = "AutoSnoozeDelay", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("30 seconds")]
        public string AutoSnoozeDelay
        {
            get { return this._AutoSnoozeDelay; }
            set { this._AutoSnoozeDelay = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = "AutoSnoozeLength", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("5 minutes")]
        public string AutoSnoozeLength
        {
            get { return this._AutoSnoozeLength; }
            set { this._AutoSnoozeLength = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = "Thumbnail", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string Thumbnail
        {
            get { return this._Thumbnail; }
            set { this._Thumbnail = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = "Sound", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("Asterisk")]
        public string Sound
        {
            get { return this._Sound; }
            set { this._Sound = value; }
        }

        [ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = "Sharing", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public Pribedex.Applications.Vueminder.Data.SharedReminderSettings Sharing
        {
            get { return this._Sharing; }
            set { this._Sharing = value; }
        }

        [ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name = "PlayVoiceReminder", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool PlayVoiceReminder
        {
            get { return this._PlayVoiceReminder; }
            set { this._PlayVoiceReminder = value; }
        }

        [ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name = "VoiceReminderTemplate", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("Reminder: [Title], [When]")]
        public string VoiceReminderTemplate
        {
            get { return this._VoiceReminderTemplate; }
            set { this._VoiceReminderTemplate = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name = "VoiceReminderRepeatCount", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(Pribedex.Applications.Vueminder.Data.RepeatCountEnum.REPEAT_NONE)]
        public Pribedex.Applications.Vueminder.Data.RepeatCountEnum VoiceReminderRepeatCount
        {
            get { return this._VoiceReminderRepeatCount; }
            set { this._VoiceReminderRepeatCount = value; }
        }

        /// <summary>
        /// Tag 11 is the highest in this contract. A new member needs a tag above it that is not
        /// reused, because data saved earlier may already hold values under the existing tags.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name = "LoopSoundFile", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool LoopSoundFile
        {
            get { return this._LoopSoundFile; }
            set { this._LoopSoundFile = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Nested inside the Status lists of both alert contracts, one entry per list element. Nothing
    /// here enforces that UserName is unique within a list. Duplicate entries are stored and
    /// returned as separate items in the order they were added.
    /// </summary>
    [Serializable]
    [ProtoBuf.ProtoContractAttribute(Name="ReminderStatus")]
    public class ReminderStatus : global::ProtoBuf.IExtensible
    {
        private string _UserName = "";
        private bool _Dismissed;
        private string _SnoozeLength = "";
        /// <summary>
        /// Coordinates use TwosComplement, which is plain varint encoding. A value of 300 takes two
        /// bytes, but a negative value such as -5 is written as a ten-byte varint. A zero
        /// coordinate matches DefaultValue(0) and is not written.
        /// </summary>
        private int _LocationX;
        private int _LocationY;
        /// <summary>
        /// Optional nested message that defaults to null and is omitted when null. Its contents are
        /// governed by SnoozeInfoData's own contract.
        /// </summary>
        private Pribedex.Applications.Vueminder.Data.SnoozeInfoData _SnoozeInfo;

        [ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = "UserName", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string UserName
        {
            get { return this._UserName; }
            set { this._UserName = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = "Dismissed", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(false)]
        public bool Dismissed
        {
            get { return this._Dismissed; }
            set { this._Dismissed = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = "SnoozeLength", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string SnoozeLength
        {
            get { return this._SnoozeLength; }
            set { this._SnoozeLength = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = "LocationX", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(0)]
        public int LocationX
        {
            get { return this._LocationX; }
            set { this._LocationX = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = "LocationY", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(0)]
        public int LocationY
        {
            get { return this._LocationY; }
            set { this._LocationY = value; }
        }
        [ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = "SnoozeInfo", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public Pribedex.Applications.Vueminder.Data.SnoozeInfoData SnoozeInfo
        {
            get { return this._SnoozeInfo; }
            set { this._SnoozeInfo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }


  /// <summary>
  /// Every collection member here is a readonly, get-only list filled by adding through its getter.
  /// The scalar members follow the rule that values equal to their DefaultValue are left out of the
  /// output.
  /// </summary>
  [Serializable]
  [ProtoBuf.ProtoContractAttribute(Name="TransmitReminderSettings")]
  public class TransmitReminderSettings : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Each string in a repeated string field is written as its own tag-1 entry in list order. An
    /// empty list produces no bytes, and duplicate strings are kept as separate entries.
    /// </summary>
    private readonly List<string> _TransmitReminderWhen = new List<string>();
    private bool _TransmitToCreator;
    private readonly List<string> _RecipientNames = new List<string>();
    private readonly List<string> _DistributionLists = new List<string>();
    private readonly List<string> _ContactGroups = new List<string>();
    /// <summary>
    /// A long with no initializer, so it starts at 0, which matches default(long) and is then not
    /// written. The code gives no unit or epoch for the number. TwosComplement stores negative
    /// values as ten-byte varints.
    /// </summary>
    private long _TransmissionTimeLatest;
    /// <summary>
    /// The initializer and DefaultValue are both "Auto Detect". That value is omitted on write and
    /// restored by the initializer on read, so the two strings must stay identical.
    /// </summary>
    private string _EmailFormat = "Auto Detect";
    private bool _UseBCC;
    private bool _SendDescriptionOnly;
    /// <summary>
    /// A separate list under tag 10. Nothing in these classes moves or copies entries between
    /// TransmitReminderWhen and this list. Any such bookkeeping happens in code that uses this
    /// contract.
    /// </summary>
    private readonly List<string> _TransmittedReminderWhen = new List<string>();
    private bool _SendSummaryOnly;
    private bool _AttachFiles;
    private readonly List<string> _RecipientEmailAddresses = new List<string>();
    private readonly List<string> _RecipientPhoneNumbers = new List<string>();
    private bool _SendAsMeetingRequest;

    [ProtoBuf.ProtoMemberAttribute(1, Name="TransmitReminderWhen", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> TransmitReminderWhen
    {
      get { return this._TransmitReminderWhen; }
    }

    [ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="TransmitToCreator", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool TransmitToCreator
    {
      get { return this._TransmitToCreator; }
      set { this._TransmitToCreator = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(3, Name="RecipientNames", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> RecipientNames
    {
      get { return this._RecipientNames; }
    }

    [ProtoBuf.ProtoMemberAttribute(4, Name="DistributionLists", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> DistributionLists
    {
      get { return this._DistributionLists; }
    }

    [ProtoBuf.ProtoMemberAttribute(5, Name="ContactGroups", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> ContactGroups
    {
      get { return this._ContactGroups; }
    }

    [ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name="TransmissionTimeLatest", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
    [System.ComponentModel.DefaultValue(default(long))]
    public long TransmissionTimeLatest
    {
      get { return this._TransmissionTimeLatest; }
      set { this._TransmissionTimeLatest = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name="EmailFormat", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue("Auto Detect")]
    public string EmailFormat
    {
      get { return this._EmailFormat; }
      set { this._EmailFormat = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name="UseBCC", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool UseBCC
    {
      get { return this._UseBCC; }
      set { this._UseBCC = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name="SendDescriptionOnly", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool SendDescriptionOnly
    {
      get { return this._SendDescriptionOnly; }
      set { this._SendDescriptionOnly = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(10, Name="TransmittedReminderWhen", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> TransmittedReminderWhen
    {
      get { return this._TransmittedReminderWhen; }
    }

    [ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name="SendSummaryOnly", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool SendSummaryOnly
    {
      get { return this._SendSummaryOnly; }
      set { this._SendSummaryOnly = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name="AttachFiles", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool AttachFiles
    {
      get { return this._AttachFiles; }
      set { this._AttachFiles = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(13, Name="RecipientEmailAddresses", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> RecipientEmailAddresses
    {
      get { return this._RecipientEmailAddresses; }
    }

    [ProtoBuf.ProtoMemberAttribute(14, Name="RecipientPhoneNumbers", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> RecipientPhoneNumbers
    {
      get { return this._RecipientPhoneNumbers; }
    }

    [ProtoBuf.ProtoMemberAttribute(15, IsRequired = false, Name="SendAsMeetingRequest", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool SendAsMeetingRequest
    {
      get { return this._SendAsMeetingRequest; }
      set { this._SendAsMeetingRequest = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Parallels TransmitReminderSettings but is its own contract with its own tag numbering. Here
  /// the schedule lists hold VoiceReminderTransmitWhen messages instead of plain strings, and
  /// recipients are listed by id rather than by name.
  /// </summary>
  [Serializable]
  [ProtoBuf.ProtoContractAttribute(Name="VoiceReminderSettings")]
  public class VoiceReminderSettings : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Each element is a nested message pairing a When string with a PhoneType. Both the pending
    /// list here and the TransmittedReminderWhen list under tag 7 use that shape.
    /// </summary>
    private readonly List<Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen> _TransmitReminderWhen = new List<Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen>();
    private bool _TransmitToCreator;
    private readonly List<string> _RecipientIds = new List<string>();
    private readonly List<string> _DistributionLists = new List<string>();
    private readonly List<string> _ContactGroups = new List<string>();
    private long _TransmissionTimeLatest;
    private readonly List<Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen> _TransmittedReminderWhen = new List<Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen>();
    /// <summary>
    /// Initializer and DefaultValue are the same sentence, so an unchanged template costs no bytes
    /// in storage. The bracketed placeholders are plain text to this class; it never substitutes
    /// them.
    /// </summary>
    private string _Template = "Hello [Recipient]. This is an automated reminder. [Title], [When].";
    private readonly List<string> _RecipientPhoneNumbers = new List<string>();

    [ProtoBuf.ProtoMemberAttribute(1, Name="TransmitReminderWhen", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen> TransmitReminderWhen
    {
      get { return this._TransmitReminderWhen; }
    }

    [ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="TransmitToCreator", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(false)]
    public bool TransmitToCreator
    {
      get { return this._TransmitToCreator; }
      set { this._TransmitToCreator = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(3, Name="RecipientIds", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> RecipientIds
    {
      get { return this._RecipientIds; }
    }

    [ProtoBuf.ProtoMemberAttribute(4, Name="DistributionLists", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> DistributionLists
    {
      get { return this._DistributionLists; }
    }

    [ProtoBuf.ProtoMemberAttribute(5, Name="ContactGroups", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> ContactGroups
    {
      get { return this._ContactGroups; }
    }

    [ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name="TransmissionTimeLatest", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
    [System.ComponentModel.DefaultValue(default(long))]
    public long TransmissionTimeLatest
    {
      get { return this._TransmissionTimeLatest; }
      set { this._TransmissionTimeLatest = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(7, Name="TransmittedReminderWhen", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen> TransmittedReminderWhen
    {
      get { return this._TransmittedReminderWhen; }
    }

    [ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name="Template", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue("Hello [Recipient]. This is an automated reminder. [Title], [When].")]
    public string Template
    {
      get { return this._Template; }
      set { this._Template = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(9, Name="RecipientPhoneNumbers", DataFormat = ProtoBuf.DataFormat.Default)]
    public List<string> RecipientPhoneNumbers
    {
      get { return this._RecipientPhoneNumbers; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Used only as an element of VoiceReminderSettings' two schedule lists. It declares the
  /// PhoneTypeEnum it uses as a nested type, so code outside refers to it as
  /// VoiceReminderTransmitWhen.PhoneTypeEnum.
  /// </summary>
  [ProtoBuf.ProtoContractAttribute(Name="VoiceReminderTransmitWhen")]
  [Serializable]
    public class VoiceReminderTransmitWhen : global::ProtoBuf.IExtensible
  {
    private string _When = "";
    /// <summary>
    /// No initializer, so it starts as 0, which is MOBILE. Because MOBILE is also the DefaultValue,
    /// a MOBILE entry writes only its When string. An entry with no stored PhoneType reads back as
    /// MOBILE.
    /// </summary>
    private Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen.PhoneTypeEnum _PhoneType;

    [ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="When", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue("")]
    public string When
    {
      get { return this._When; }
      set { this._When = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="PhoneType", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
    [System.ComponentModel.DefaultValue(Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen.PhoneTypeEnum.MOBILE)]
    public Pribedex.Applications.Vueminder.Data.VoiceReminderTransmitWhen.PhoneTypeEnum PhoneType
    {
      get { return this._PhoneType; }
      set { this._PhoneType = value; }
    }

  /// <summary>
  /// Each ProtoEnumAttribute Value equals the C# value, so the wire number matches the cast, for
  /// example HOME is 1. Stored data keeps the number, so renumbering a member or reusing a number
  /// reassigns the meaning of entries already saved.
  /// </summary>
  [ProtoBuf.ProtoContractAttribute(Name="PhoneTypeEnum")]
    public enum PhoneTypeEnum
    {

      [ProtoBuf.ProtoEnumAttribute(Name="MOBILE", Value=0)]
      MOBILE = 0,

      [ProtoBuf.ProtoEnumAttribute(Name="HOME", Value=1)]
      HOME = 1,

      [ProtoBuf.ProtoEnumAttribute(Name="BUSINESS", Value=2)]
      BUSINESS = 2,

      [ProtoBuf.ProtoEnumAttribute(Name="MAIN", Value=3)]
      MAIN = 3,

      [ProtoBuf.ProtoEnumAttribute(Name="GOOGLE_VOICE", Value=4)]
      GOOGLE_VOICE = 4,

      [ProtoBuf.ProtoEnumAttribute(Name="OTHER", Value=5)]
      OTHER = 5,
    }

    /// <summary>
    /// The extension store sits after the nested enum but belongs to VoiceReminderTransmitWhen,
    /// like the matching member in every other contract here.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Referenced as the optional Sharing member of both alert contracts. When Sharing is null, these
  /// flags are simply absent. This class cannot report that case because it only exists once
  /// something creates it.
  /// </summary>
  [ProtoBuf.ProtoContractAttribute(Name="SharedReminderSettings")]
  [Serializable]
  public class SharedReminderSettings : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Both flags start true, matching DefaultValue(true). A true value is therefore omitted and
    /// restored by the initializer on read, while false is always written. Changing an initializer
    /// without its DefaultValue would flip stored values on reload.
    /// </summary>
    private bool _ShowToCreator = true;
    private bool _ShowToEveryone = true;
    /// <summary>
    /// A single string rather than a list. Any joining or splitting of several user names is left
    /// to callers, and this class applies no format.
    /// </summary>
    private string _ShowToUsers = "";

    [ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name="ShowToCreator", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(true)]
    public bool ShowToCreator
    {
      get { return this._ShowToCreator; }
      set { this._ShowToCreator = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name="ShowToEveryone", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue(true)]
    public bool ShowToEveryone
    {
      get { return this._ShowToEveryone; }
      set { this._ShowToEveryone = value; }
    }
    [ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name="ShowToUsers", DataFormat = ProtoBuf.DataFormat.Default)]
    [System.ComponentModel.DefaultValue("")]
    public string ShowToUsers
    {
      get { return this._ShowToUsers; }
      set { this._ShowToUsers = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
