/*
 * Defines the protobuf-net message contracts that persist per-calendar settings. CalendarData is
 * the root record: it holds an identifier, visibility, group name and counters, plus optional
 * nested messages for publishing, subscribing, sharing, sync configuration, event defaults and
 * default appearance. Nested settings are reference properties that stay null until assigned or
 * read from a stream. Scalar members start from field initializers that mirror their DefaultValue
 * attributes. protobuf-net writes a scalar only when it differs from that attribute, and on
 * reading it leaves absent fields at the initializer, so the two must stay equal. Every class
 * implements IExtensible, so fields with unknown numbers are kept and written back on the next
 * save.
 */
namespace Pribedex.Applications.Vueminder.Data
{
  /// <summary>
  /// Text and background styling, stored as members 1 to 10. The ProtoMember numbers, not the
  /// property names or their order in the class, identify each value on the wire, so renumbering a
  /// member makes previously saved data load into the wrong property or be dropped.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AppearanceData")]
  public class AppearanceData : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// protobuf-net calls this parameterless constructor before reading any field, so the field
    /// initializers below are exactly what a member holds when its field is missing from the
    /// stream.
    /// </summary>
    public AppearanceData() {}
    
    /// <summary>
    /// The initializer and the DefaultValue attribute must agree. A value equal to the attribute is
    /// skipped on write and comes back as the initializer on read. Assigning null also writes
    /// nothing, so after a round trip the property reads "Arial" again, not null.
    /// </summary>
    private string _FontName = "Arial";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FontName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Arial")]
    public string FontName
    {
      get { return _FontName; }
      set { _FontName = value; }
    }
    /// <summary>
    /// Worked example of the default rule: if the initializer were changed to 10 while the
    /// attribute stayed 9, a user's size of 9 would be omitted on save and reload as 10. No range
    /// is enforced, so zero or negative sizes round-trip unchanged.
    /// </summary>
    private int _FontSize = 9;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FontSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(9)]
    public int FontSize
    {
      get { return _FontSize; }
      set { _FontSize = value; }
    }
    /// <summary>
    /// Held as a signed int, so a negative default is expected. TwosComplement writes ints as plain
    /// varints, where any negative value takes ten bytes, but this default itself is never written.
    /// </summary>
    private int _FontColorArgb = -16777216;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"FontColorArgb", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(-16777216)]
    public int FontColorArgb
    {
      get { return _FontColorArgb; }
      set { _FontColorArgb = value; }
    }
    /// <summary>
    /// Bold, Italic and Underline all default to false, so only a true value produces bytes on the
    /// wire. A missing field reads back as false.
    /// </summary>
    private bool _Bold;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Bold", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(false)]
    public bool Bold
    {
      get { return _Bold; }
      set { _Bold = value; }
    }
    private bool _Italic;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Italic", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(false)]
    public bool Italic
    {
      get { return _Italic; }
      set { _Italic = value; }
    }
    private bool _Underline;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Underline", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(false)]
    public bool Underline
    {
      get { return _Underline; }
      set { _Underline = value; }
    }
    /// <summary>
    /// BackColorArgb1, BackColorArgb2 and BackGradientStyle are independent ints here. This class
    /// does not combine them; it only stores each one, omitting any that equals its declared
    /// default.
    /// </summary>
    private int _BackColorArgb1 = -1;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"BackColorArgb1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(-1)]
    public int BackColorArgb1
    {
      get { return _BackColorArgb1; }
      set { _BackColorArgb1 = value; }
    }
    private int _BackColorArgb2 = -1973791;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"BackColorArgb2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(-1973791)]
    public int BackColorArgb2
    {
      get { return _BackColorArgb2; }
      set { _BackColorArgb2 = value; }
    }
    /// <summary>
    /// No range check is applied, so any int assigned here, valid for the consumer or not, is saved
    /// and restored as is.
    /// </summary>
    private int _BackGradientStyle = 2;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"BackGradientStyle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(2)]
    public int BackGradientStyle
    {
      get { return _BackGradientStyle; }
      set { _BackGradientStyle = value; }
    }
    /// <summary>
    /// The enum is written as its underlying integer. Because TextAlignment.LEFT is the declared
    /// default, that alignment is never written and is what a stream without field 10 yields.
    /// </summary>
    private TextAlignment _TextAlign = TextAlignment.LEFT;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"TextAlign", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(TextAlignment.LEFT)]
    public TextAlignment TextAlign
    {
      get { return _TextAlign; }
      set { _TextAlign = value; }
    }
    /// <summary>
    /// Holds fields read from the stream whose numbers no member here claims, so data written by a
    /// schema with extra members survives a load-and-save cycle. It stays null until protobuf-net
    /// creates it.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Delegates to protobuf-net's helper, which creates the extension store through the ref only
    /// when createIfMissing is true. Otherwise it returns the current one, which is null if no
    /// unknown field was ever read.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// One saved record per calendar, members 1 to 14. Nested settings objects are absent unless set,
  /// so a freshly constructed instance carries only the identifier, visibility, group, counters and
  /// timestamps.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CalendarData")]
  public class CalendarData : global::ProtoBuf.IExtensible
  {
    public CalendarData() {}
    
    /// <summary>
    /// An empty identifier is the default and is not written, so an unset ID and an explicit "" are
    /// indistinguishable after loading.
    /// </summary>
    private string _CalendarID = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CalendarID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string CalendarID
    {
      get { return _CalendarID; }
      set { _CalendarID = value; }
    }
    /// <summary>
    /// Visible starts true, so only false is written. A stream that omits field 2 yields a visible
    /// calendar.
    /// </summary>
    private bool _Visible = true;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Visible", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool Visible
    {
      get { return _Visible; }
      set { _Visible = value; }
    }
    /// <summary>
    /// A group equal to "My Calendars" is not written and is restored from this initializer. Any
    /// other text, including "", is written and restored as given.
    /// </summary>
    private string _GroupName = "My Calendars";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"GroupName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("My Calendars")]
    public string GroupName
    {
      get { return _GroupName; }
      set { _GroupName = value; }
    }
    /// <summary>
    /// Nested messages like this one are written as length-prefixed sub-messages only when
    /// non-null. A stream without the field leaves the property null, so readers of Publish,
    /// Subscribe, the sync settings, EventDefaults and DefaultAppearance must check for null before
    /// use.
    /// </summary>
    private PublishSettings _Publish = null;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Publish", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public PublishSettings Publish
    {
      get { return _Publish; }
      set { _Publish = value; }
    }
    private SubscribeSettings _Subscribe = null;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Subscribe", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public SubscribeSettings Subscribe
    {
      get { return _Subscribe; }
      set { _Subscribe = value; }
    }
    private OutlookSyncSettings _OutlookSync = null;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"OutlookSync", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public OutlookSyncSettings OutlookSync
    {
      get { return _OutlookSync; }
      set { _OutlookSync = value; }
    }
    private GoogleSyncSettings _GoogleSync = null;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"GoogleSync", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public GoogleSyncSettings GoogleSync
    {
      get { return _GoogleSync; }
      set { _GoogleSync = value; }
    }
    private EventDefaultSettings _EventDefaults = null;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"EventDefaults", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public EventDefaultSettings EventDefaults
    {
      get { return _EventDefaults; }
      set { _EventDefaults = value; }
    }
    /// <summary>
    /// When present, the nested AppearanceData applies its own defaults per field, so an empty
    /// sub-message reloads with every AppearanceData initializer value rather than as null.
    /// </summary>
    private AppearanceData _DefaultAppearance = null;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"DefaultAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public AppearanceData DefaultAppearance
    {
      get { return _DefaultAppearance; }
      set { _DefaultAppearance = value; }
    }
    /// <summary>
    /// A plain long with no increment logic here; it holds whatever the caller sets. Zero is the
    /// default, so a sequence of 0 is not written and a missing field reads as 0.
    /// </summary>
    private long _Sequence = default(long);
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"Sequence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long Sequence
    {
      get { return _Sequence; }
      set { _Sequence = value; }
    }
    /// <summary>
    /// As with Sequence, a value of 0 is indistinguishable from "never set" after a round trip.
    /// </summary>
    private long _LastSyncTicks = default(long);
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"LastSyncTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long LastSyncTicks
    {
      get { return _LastSyncTicks; }
      set { _LastSyncTicks = value; }
    }
    /// <summary>
    /// Field number 12 is declared between 11 and 13, but declaration order is irrelevant to the
    /// format; only the number identifies the member.
    /// </summary>
    private ExchangeSyncSettings _ExchangeSync = null;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"ExchangeSync", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ExchangeSyncSettings ExchangeSync
    {
      get { return _ExchangeSync; }
      set { _ExchangeSync = value; }
    }
    /// <summary>
    /// Another long defaulting to 0 under TwosComplement; negative values are accepted and cost ten
    /// bytes each when written.
    /// </summary>
    private long _LocalAppearanceModifiedTicks = default(long);
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"LocalAppearanceModifiedTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long LocalAppearanceModifiedTicks
    {
      get { return _LocalAppearanceModifiedTicks; }
      set { _LocalAppearanceModifiedTicks = value; }
    }
    /// <summary>
    /// Null unless sharing data was assigned or read. When present it carries its own member lists,
    /// which load empty rather than null.
    /// </summary>
    private SharedCalendarSettings _Sharing = null;
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"Sharing", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public SharedCalendarSettings Sharing
    {
      get { return _Sharing; }
      set { _Sharing = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Settings for one publishing target, members 1 to 11. Field numbers here do not line up with
  /// SubscribeSettings after member 4, so bytes saved as one type must not be read as the other.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PublishSettings")]
  public class PublishSettings : global::ProtoBuf.IExtensible
  {
    public PublishSettings() {}
    
    /// <summary>
    /// LastCompleted and LastAttempted are free text, not parsed here. Storing exactly "Never"
    /// writes nothing, and null also reloads as "Never".
    /// </summary>
    private string _LastCompleted = "Never";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LastCompleted", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Never")]
    public string LastCompleted
    {
      get { return _LastCompleted; }
      set { _LastCompleted = value; }
    }
    private string _LastAttempted = "Never";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"LastAttempted", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Never")]
    public string LastAttempted
    {
      get { return _LastAttempted; }
      set { _LastAttempted = value; }
    }
    /// <summary>
    /// Destination is stored as given with no format check, and the empty default is omitted on
    /// write.
    /// </summary>
    private string _Destination = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Destination", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Destination
    {
      get { return _Destination; }
      set { _Destination = value; }
    }
    /// <summary>
    /// Null means no credentials are saved. When set, the AuthenticationSettings sub-message is
    /// written with its own defaults omitted.
    /// </summary>
    private AuthenticationSettings _Authentication = null;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Authentication", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public AuthenticationSettings Authentication
    {
      get { return _Authentication; }
      set { _Authentication = value; }
    }
    /// <summary>
    /// Automatic defaults to true, so only a false value is written.
    /// </summary>
    private bool _Automatic = true;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Automatic", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool Automatic
    {
      get { return _Automatic; }
      set { _Automatic = value; }
    }
    /// <summary>
    /// Free text with no format enforced by this class. The empty default is omitted on write.
    /// </summary>
    private string _AutomaticDailyTime = "";
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"AutomaticDailyTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string AutomaticDailyTime
    {
      get { return _AutomaticDailyTime; }
      set { _AutomaticDailyTime = value; }
    }
    /// <summary>
    /// Defaults to true here and in SubscribeSettings but to false in OutlookSyncSettings, so code
    /// copying values between these types cannot rely on a shared default.
    /// </summary>
    private bool _IncludeReminders = true;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"IncludeReminders", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool IncludeReminders
    {
      get { return _IncludeReminders; }
      set { _IncludeReminders = value; }
    }
    private bool _IncludeAppearance = true;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"IncludeAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool IncludeAppearance
    {
      get { return _IncludeAppearance; }
      set { _IncludeAppearance = value; }
    }
    /// <summary>
    /// UseUTC defaults to true, so only false is written.
    /// </summary>
    private bool _UseUTC = true;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"UseUTC", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool UseUTC
    {
      get { return _UseUTC; }
      set { _UseUTC = value; }
    }
    /// <summary>
    /// ExcludeOlderEvents is an int defaulting to 0, stored without a range check.
    /// </summary>
    private int _ExcludeOlderEvents = default(int);
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"ExcludeOlderEvents", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ExcludeOlderEvents
    {
      get { return _ExcludeOlderEvents; }
      set { _ExcludeOlderEvents = value; }
    }
    /// <summary>
    /// Port is not validated, so zero, negative or out-of-range numbers round-trip unchanged. Only
    /// the value 21 is omitted on write.
    /// </summary>
    private int _Port = 21;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"Port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(21)]
    public int Port
    {
      get { return _Port; }
      set { _Port = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Settings for one subscription source, members 1 to 8. UpdateInterval takes number 5, which
  /// shifts IncludeReminders, IncludeAppearance and ExcludeOlderEvents to different numbers than
  /// the same-named members in PublishSettings.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SubscribeSettings")]
  public class SubscribeSettings : global::ProtoBuf.IExtensible
  {
    public SubscribeSettings() {}
    
    /// <summary>
    /// LastCompleted and LastAttempted follow the same "Never" default rule as in PublishSettings:
    /// that exact text, or null, reloads as "Never".
    /// </summary>
    private string _LastCompleted = "Never";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LastCompleted", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Never")]
    public string LastCompleted
    {
      get { return _LastCompleted; }
      set { _LastCompleted = value; }
    }
    private string _LastAttempted = "Never";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"LastAttempted", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Never")]
    public string LastAttempted
    {
      get { return _LastAttempted; }
      set { _LastAttempted = value; }
    }
    /// <summary>
    /// Source is stored verbatim. The empty default is not written, so an unset source reads back
    /// as "".
    /// </summary>
    private string _Source = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Source", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Source
    {
      get { return _Source; }
      set { _Source = value; }
    }
    private AuthenticationSettings _Authentication = null;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Authentication", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public AuthenticationSettings Authentication
    {
      get { return _Authentication; }
      set { _Authentication = value; }
    }
    /// <summary>
    /// Free text defaulting to "Every day", stored without parsing. Any other text, including "",
    /// is written and restored exactly.
    /// </summary>
    private string _UpdateInterval = "Every day";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"UpdateInterval", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Every day")]
    public string UpdateInterval
    {
      get { return _UpdateInterval; }
      set { _UpdateInterval = value; }
    }
    private bool _IncludeReminders = true;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"IncludeReminders", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool IncludeReminders
    {
      get { return _IncludeReminders; }
      set { _IncludeReminders = value; }
    }
    private bool _IncludeAppearance = true;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"IncludeAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool IncludeAppearance
    {
      get { return _IncludeAppearance; }
      set { _IncludeAppearance = value; }
    }
    /// <summary>
    /// Field number 8 here, versus 10 for the same-named member in PublishSettings.
    /// </summary>
    private int _ExcludeOlderEvents = default(int);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"ExcludeOlderEvents", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ExcludeOlderEvents
    {
      get { return _ExcludeOlderEvents; }
      set { _ExcludeOlderEvents = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Access lists and policy for a shared calendar. The three lists are read-only properties that
  /// always exist, so they are never null even when nothing was loaded.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SharedCalendarSettings")]
  public class SharedCalendarSettings : global::ProtoBuf.IExtensible
  {
    public SharedCalendarSettings() {}
    
    private string _OwnerId = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"OwnerId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string OwnerId
    {
      get { return _OwnerId; }
      set { _OwnerId = value; }
    }
    /// <summary>
    /// A repeated string field with no DefaultValue: each entry is written separately, and an empty
    /// list writes nothing. protobuf-net adds loaded entries to this existing list rather than
    /// replacing it, so deserializing into an instance that already has readers appends, and
    /// duplicates are kept.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _Readers = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(2, Name=@"Readers", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> Readers
    {
      get { return _Readers; }
    }
  
    /// <summary>
    /// Nothing here prevents the same entry from appearing in Readers, Contributors and NoAccess at
    /// once. Any precedence between the lists is left to the code that reads them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _Contributors = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(3, Name=@"Contributors", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> Contributors
    {
      get { return _Contributors; }
    }
  
    /// <summary>
    /// Same repeated-field behaviour as Readers: empty when absent, appended to on load, with order
    /// and duplicates preserved.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _NoAccess = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(4, Name=@"NoAccess", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> NoAccess
    {
      get { return _NoAccess; }
    }
  
    /// <summary>
    /// ExternalSyncEnabledOnComputer is an empty string by default, which is omitted on write.
    /// </summary>
    private string _ExternalSyncEnabledOnComputer = "";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ExternalSyncEnabledOnComputer", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ExternalSyncEnabledOnComputer
    {
      get { return _ExternalSyncEnabledOnComputer; }
      set { _ExternalSyncEnabledOnComputer = value; }
    }
    /// <summary>
    /// The default is the enum member with value 2, not the zero member. A stream lacking field 6
    /// therefore loads as OwnerOrAnyContributor, while OwnerOnly is written explicitly as 0 because
    /// it differs from the default.
    /// </summary>
    private SharedCalendarSettings.AllowItemDeletionType _AllowItemDeletionBy = SharedCalendarSettings.AllowItemDeletionType.OwnerOrAnyContributor;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"AllowItemDeletionBy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(SharedCalendarSettings.AllowItemDeletionType.OwnerOrAnyContributor)]
    public SharedCalendarSettings.AllowItemDeletionType AllowItemDeletionBy
    {
      get { return _AllowItemDeletionBy; }
      set { _AllowItemDeletionBy = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  
    /// <summary>
    /// The ProtoEnum values equal the C# values, so the integer on the wire is the enum's own
    /// number. Changing either side alone would remap saved policies.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"AllowItemDeletionType")]
    public enum AllowItemDeletionType
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"OwnerOnly", Value=0)]
      OwnerOnly = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"OwnerOrItemCreator", Value=1)]
      OwnerOrItemCreator = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"OwnerOrAnyContributor", Value=2)]
      OwnerOrAnyContributor = 2
    }
  
  }
  
  /// <summary>
  /// Credentials used by both PublishSettings and SubscribeSettings, each of which holds its own
  /// instance or null. This class only stores values; it performs no validation or cryptography.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AuthenticationSettings")]
  public class AuthenticationSettings : global::ProtoBuf.IExtensible
  {
    public AuthenticationSettings() {}
    
    private string _Username = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Username", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Username
    {
      get { return _Username; }
      set { _Username = value; }
    }
    /// <summary>
    /// EncryptedPassword is held and serialized as the string it is given. The empty default is
    /// omitted on write.
    /// </summary>
    private string _EncryptedPassword = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EncryptedPassword", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string EncryptedPassword
    {
      get { return _EncryptedPassword; }
      set { _EncryptedPassword = value; }
    }
    /// <summary>
    /// SavePassword defaults to false, so only true is written.
    /// </summary>
    private bool _SavePassword = default(bool);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"SavePassword", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool SavePassword
    {
      get { return _SavePassword; }
      set { _SavePassword = value; }
    }
    /// <summary>
    /// UseSSL defaults to true, so an explicit false is the only value that produces bytes.
    /// </summary>
    private bool _UseSSL = true;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"UseSSL", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool UseSSL
    {
      get { return _UseSSL; }
      set { _UseSSL = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Sync preferences, members 1 to 5. Unlike the publish and subscribe types, this class has no
  /// authentication member and defaults IncludeReminders to false.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OutlookSyncSettings")]
  public class OutlookSyncSettings : global::ProtoBuf.IExtensible
  {
    public OutlookSyncSettings() {}
    
    /// <summary>
    /// "Never", or null, reloads as "Never". Any other text is kept verbatim without parsing.
    /// </summary>
    private string _LastSync = "Never";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LastSync", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("Never")]
    public string LastSync
    {
      get { return _LastSync; }
      set { _LastSync = value; }
    }
    /// <summary>
    /// Frequency is free text defaulting to "5 minutes"; no interval is computed from it here.
    /// </summary>
    private string _Frequency = "5 minutes";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Frequency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("5 minutes")]
    public string Frequency
    {
      get { return _Frequency; }
      set { _Frequency = value; }
    }
    private int _ExcludeOlderEvents = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ExcludeOlderEvents", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ExcludeOlderEvents
    {
      get { return _ExcludeOlderEvents; }
      set { _ExcludeOlderEvents = value; }
    }
    /// <summary>
    /// Defaults to false here, so only true is written, which is the opposite of the publish and
    /// subscribe settings.
    /// </summary>
    private bool _IncludeReminders = default(bool);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"IncludeReminders", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IncludeReminders
    {
      get { return _IncludeReminders; }
      set { _IncludeReminders = value; }
    }
    /// <summary>
    /// The default is the zero member, so an absent field and an explicit 0 agree, unlike
    /// AllowItemDeletionBy.
    /// </summary>
    private OutlookSyncSettings.SyncDirectionType _SyncDirection = OutlookSyncSettings.SyncDirectionType.BIDIRECTIONAL;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"SyncDirection", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(OutlookSyncSettings.SyncDirectionType.BIDIRECTIONAL)]
    public OutlookSyncSettings.SyncDirectionType SyncDirection
    {
      get { return _SyncDirection; }
      set { _SyncDirection = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  
    /// <summary>
    /// Wire numbers equal the C# values, so reordering the members is harmless but renumbering them
    /// changes the meaning of saved data.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SyncDirectionType")]
    public enum SyncDirectionType
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"BIDIRECTIONAL", Value=0)]
      BIDIRECTIONAL = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"OUTLOOK_TO_VUEMINDER", Value=1)]
      OUTLOOK_TO_VUEMINDER = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"VUEMINDER_TO_OUTLOOK", Value=2)]
      VUEMINDER_TO_OUTLOOK = 2
    }
  
  }
  
}
