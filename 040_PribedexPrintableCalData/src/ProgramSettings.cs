/*
 * Gathers the program's persisted settings into one protobuf-net contract. These include recent
 * colours and titles, per-template and per-source settings, paper size, item-title formatting
 * templates, filters, presets, categories, licence-related values and UI state. Scalar members
 * follow the same pattern as the other data classes: a private field whose initializer equals its
 * DefaultValue, so defaults cost nothing on the wire and come back from the initializer when read.
 * Collections are readonly lists exposed without setters and filled in place by deserialization.
 * Nested settings objects start as null and stay null unless one was stored.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Data
{
  [Serializable, ProtoContract(Name = "ProgramSettings")]
  public class ProgramSettings : IExtensible
  {
    /// <summary>
    /// This list is not marked packed, so each colour is written as its own tagged varint. Under
    /// TwosComplement, a negative value takes ten bytes.
    /// </summary>
    private readonly List<int> _RecentColors = new List<int>();
    [ProtoMember(1, Name="RecentColors", DataFormat = DataFormat.TwosComplement)]
    public List<int> RecentColors
    {
      get { return _RecentColors; }
    }

    /// <summary>
    /// The default is true, so only false is written; a file without tag 2 reads back as true.
    /// </summary>
    private bool _TargetCurrent = true;
    [ProtoMember(2, IsRequired = false, Name="TargetCurrent", DataFormat = DataFormat.Default), DefaultValue(true)]
    public bool TargetCurrent
    {
      get { return _TargetCurrent; }
      set { _TargetCurrent = value; }
    }

    /// <summary>
    /// Changing this literal changes what absent data means. The initializer and the DefaultValue
    /// must change together, and files that relied on the old default will then read back the new
    /// one.
    /// </summary>
    private string _DefaultTemplateTitle = "Default Month Template";
    [ProtoMember(3, IsRequired = false, Name="DefaultTemplateTitle", DataFormat = DataFormat.Default), DefaultValue("Default Month Template")]
    public string DefaultTemplateTitle
    {
      get { return _DefaultTemplateTitle; }
      set { _DefaultTemplateTitle = value; }
    }

    /// <summary>
    /// 0 is the default and is never written. Any other value goes out as a varint, and a negative
    /// one would take ten bytes.
    /// </summary>
    private int _FirstDayOfWeek = 0;
    [ProtoMember(4, IsRequired = false, Name="FirstDayOfWeek", DataFormat = DataFormat.TwosComplement), DefaultValue(0)]
    public int FirstDayOfWeek
    {
      get { return _FirstDayOfWeek; }
      set { _FirstDayOfWeek = value; }
    }

    /// <summary>
    /// Like every list in this class, this one is readonly and getter-only: it is never null and
    /// callers modify it in place. Reading adds the stored items to whatever the list already
    /// holds, so reading into an existing instance extends its contents.
    /// </summary>
    private readonly List<TemplateSettings> _TemplateSettings = new List<TemplateSettings>();
    [ProtoMember(5, Name="TemplateSettings", DataFormat = DataFormat.Default)]
    public List<TemplateSettings> TemplateSettings
    {
      get { return _TemplateSettings; }
    }

    private string _DefaultOutputFilename = "";
    [ProtoMember(6, IsRequired = false, Name="DefaultOutputFilename", DataFormat = DataFormat.Default), DefaultValue("")]
    public string DefaultOutputFilename
    {
      get { return _DefaultOutputFilename; }
      set { _DefaultOutputFilename = value; }
    }

    private bool _DoubleClickToInsertDate = false;
    [ProtoMember(7, IsRequired = false, Name="DoubleClickToInsertDate", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool DoubleClickToInsertDate
    {
      get { return _DoubleClickToInsertDate; }
      set { _DoubleClickToInsertDate = value; }
    }

    /// <summary>
    /// InsertDateFormat and DatePickerSize are free-form strings whose defaults, "Default" and
    /// "Medium", are literal text rather than enum members. Nothing in this class checks them, so
    /// any string is stored as given.
    /// </summary>
    private string _InsertDateFormat = "Default";
    [ProtoMember(8, IsRequired = false, Name="InsertDateFormat", DataFormat = DataFormat.Default), DefaultValue("Default")]
    public string InsertDateFormat
    {
      get { return _InsertDateFormat; }
      set { _InsertDateFormat = value; }
    }

    private string _DatePickerSize = "Medium";
    [ProtoMember(9, IsRequired = false, Name = "DatePickerSize", DataFormat = DataFormat.Default), DefaultValue("Medium")]
    public string DatePickerSize
    {
      get { return _DatePickerSize; }
      set { _DatePickerSize = value; }
    }

    private bool _ExportTemplateWhenSaved = false;
    [ProtoMember(10, IsRequired = false, Name="ExportTemplateWhenSaved", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool ExportTemplateWhenSaved
    {
      get { return _ExportTemplateWhenSaved; }
      set { _ExportTemplateWhenSaved = value; }
    }

    /// <summary>
    /// Null by default and skipped when null, so a file that never stored legend settings leaves
    /// this null after reading. The same holds for ProxySettings, MiniCalendarSettings and
    /// CachedSubscription.
    /// </summary>
    private LegendSettings _LegendSettings = null;
    [ProtoMember(11, IsRequired = false, Name="LegendSettings", DataFormat = DataFormat.Default), DefaultValue(null)]
    public LegendSettings LegendSettings
    {
      get { return _LegendSettings; }
      set { _LegendSettings = value; }
    }

    private bool _SuppressNag = false;
    [ProtoMember(12, IsRequired = false, Name="SuppressNag", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool SuppressNag
    {
      get { return _SuppressNag; }
      set { _SuppressNag = value; }
    }

    private ProxySettings _ProxySettings = null;
    [ProtoMember(13, IsRequired = false, Name="ProxySettings", DataFormat = DataFormat.Default), DefaultValue(null)]
    public ProxySettings ProxySettings
    {
      get { return _ProxySettings; }
      set { _ProxySettings = value; }
    }

    private bool _AutoUpdateCheckEnabled = true;
    [ProtoMember(14, IsRequired = false, Name = "AutoUpdateCheckEnabled", DataFormat = DataFormat.Default), DefaultValue(true)]
    public bool AutoUpdateCheckEnabled
    {
      get { return _AutoUpdateCheckEnabled; }
      set { _AutoUpdateCheckEnabled = value; }
    }

    /// <summary>
    /// A long with default 0. After reading, a stored 0 and a missing field cannot be told apart.
    /// </summary>
    private long _DateLastCheckedForUpdates = 0;
    [ProtoMember(15, IsRequired = false, Name="DateLastCheckedForUpdates", DataFormat = DataFormat.TwosComplement), DefaultValue(0L)]
    public long DateLastCheckedForUpdates
    {
      get { return _DateLastCheckedForUpdates; }
      set { _DateLastCheckedForUpdates = value; }
    }

    private bool _InsertAsPicture = true;
    [ProtoMember(16, IsRequired = false, Name="InsertAsPicture", DataFormat = DataFormat.Default), DefaultValue(true)]
    public bool InsertAsPicture
    {
      get { return _InsertAsPicture; }
      set { _InsertAsPicture = value; }
    }


    /// <summary>
    /// With no setter, replacing the contents means clearing the list and adding items rather than
    /// assigning a new list.
    /// </summary>
    private readonly List<CalendarSourceSettings> _CalendarSourceSettings = new List<CalendarSourceSettings>();
    [ProtoMember(17, Name="CalendarSourceSettings", DataFormat = DataFormat.Default)]
    public List<CalendarSourceSettings> CalendarSourceSettings
    {
      get { return _CalendarSourceSettings; }
    }

    /// <summary>
    /// Titles are stored as plain strings. Nothing in this class limits the count or removes
    /// duplicates, so any cap on recent entries has to be applied where items are added; the same
    /// goes for FavoriteTemplateTitles.
    /// </summary>
    private readonly List<string> _RecentTemplateTitles = new List<string>();
    [ProtoMember(18, Name="RecentTemplateTitles", DataFormat = DataFormat.Default)]
    public List<string> RecentTemplateTitles
    {
      get { return _RecentTemplateTitles; }
    }

    private readonly List<RecentCalendarsForTemplate> _RecentCalendars = new List<RecentCalendarsForTemplate>();
    [ProtoMember(19, Name="RecentCalendars", DataFormat = DataFormat.Default)]
    public List<RecentCalendarsForTemplate> RecentCalendars
    {
      get { return _RecentCalendars; }
    }

    private readonly List<string> _FavoriteTemplateTitles = new List<string>();
    [ProtoMember(20, Name="FavoriteTemplateTitles", DataFormat = DataFormat.Default)]
    public List<string> FavoriteTemplateTitles
    {
      get { return _FavoriteTemplateTitles; }
    }

    /// <summary>
    /// Enums in this class are written by member value. The default member is not written, so
    /// renumbering members changes how saved files read back.
    /// </summary>
    private PaperSize _PaperSize = PaperSize.Default;
    [ProtoMember(21, IsRequired = false, Name="PaperSize", DataFormat = DataFormat.TwosComplement), DefaultValue(PaperSize.Default)]
    public PaperSize PaperSize
    {
      get { return _PaperSize; }
      set { _PaperSize = value; }
    }

    /// <summary>
    /// FixedSize writes the float as four bytes. With CustomPaperHeight it holds a custom size
    /// whose default of 0 is left off the wire.
    /// </summary>
    private float _CustomPaperWidth = (float) 0;
    [ProtoMember(22, IsRequired = false, Name="CustomPaperWidth", DataFormat = DataFormat.FixedSize), DefaultValue(0f)]
    public float CustomPaperWidth
    {
      get { return _CustomPaperWidth; }
      set { _CustomPaperWidth = value; }
    }

    private float _CustomPaperHeight = (float) 0;
    [ProtoMember(23, IsRequired = false, Name="CustomPaperHeight", DataFormat = DataFormat.FixedSize), DefaultValue(0f)]
    public float CustomPaperHeight
    {
      get { return _CustomPaperHeight; }
      set { _CustomPaperHeight = value; }
    }

    private string _DefaultTheme = "";
    [ProtoMember(24, IsRequired = false, Name="DefaultTheme", DataFormat = DataFormat.Default), DefaultValue("")]
    public string DefaultTheme
    {
      get { return _DefaultTheme; }
      set { _DefaultTheme = value; }
    }

    /// <summary>
    /// Each theme string is written as its own length-delimited field under tag 25, in list order.
    /// </summary>
    private readonly List<string> _UserThemes = new List<string>();
    [ProtoMember(25, Name="UserThemes", DataFormat = DataFormat.Default)]
    public List<string> UserThemes
    {
      get { return _UserThemes; }
    }

    /// <summary>
    /// The default is a sequence of bracketed tokens: [Time], [Calendar Prefix], [Title] and
    /// [Location]. TimeTemplate, CalendarPrefixTemplate, LocationTemplate and OccurrenceTemplate
    /// each wrap a single [Value] token in fixed text.
    /// </summary>
    private string _ItemTitleTemplate = "[Time][Calendar Prefix][Title][Location]";
    [ProtoMember(26, IsRequired = false, Name="ItemTitleTemplate", DataFormat = DataFormat.Default), DefaultValue("[Time][Calendar Prefix][Title][Location]")]
    public string ItemTitleTemplate
    {
      get { return _ItemTitleTemplate; }
      set { _ItemTitleTemplate = value; }
    }

    /// <summary>
    /// The leading space in " (#[Value])" is part of the value. Initializer and DefaultValue must
    /// match character for character, spaces included, or an unwritten default reads back
    /// differently.
    /// </summary>
    private string _OccurrenceTemplate = " (#[Value])";
    [ProtoMember(27, IsRequired = false, Name="OccurrenceTemplate", DataFormat = DataFormat.Default), DefaultValue(" (#[Value])")]
    public string OccurrenceTemplate
    {
      get { return _OccurrenceTemplate; }
      set { _OccurrenceTemplate = value; }
    }

    private string _LocationTemplate = "; [Value]";
    [ProtoMember(28, IsRequired = false, Name="LocationTemplate", DataFormat = DataFormat.Default), DefaultValue("; [Value]")]
    public string LocationTemplate
    {
      get { return _LocationTemplate; }
      set { _LocationTemplate = value; }
    }

    private string _CalendarPrefixTemplate = "[Value] - ";
    [ProtoMember(29, IsRequired = false, Name="CalendarPrefixTemplate", DataFormat = DataFormat.Default), DefaultValue("[Value] - ")]
    public string CalendarPrefixTemplate
    {
      get { return _CalendarPrefixTemplate; }
      set { _CalendarPrefixTemplate = value; }
    }

    private string _TimeTemplate = "[Value] ";
    [ProtoMember(30, IsRequired = false, Name="TimeTemplate", DataFormat = DataFormat.Default), DefaultValue("[Value] ")]
    public string TimeTemplate
    {
      get { return _TimeTemplate; }
      set { _TimeTemplate = value; }
    }

    private MiniCalendarSettings _MiniCalendarSettings = null;
    [ProtoMember(31, IsRequired = false, Name="MiniCalendarSettings", DataFormat = DataFormat.Default), DefaultValue(null)]
    public MiniCalendarSettings MiniCalendarSettings
    {
      get { return _MiniCalendarSettings; }
      set { _MiniCalendarSettings = value; }
    }

    /// <summary>
    /// Presets and Categories hold nested messages. Each element is written as its own
    /// length-delimited record under the list's tag and read back in the same order.
    /// </summary>
    private readonly List<PresetData> _Presets = new List<PresetData>();
    [ProtoMember(32, Name="Presets", DataFormat = DataFormat.Default)]
    public List<PresetData> Presets
    {
      get { return _Presets; }
    }

    private PasteFormatType _PasteFormatType = PasteFormatType.Excel;
    [ProtoMember(33, IsRequired = false, Name="PasteFormatType", DataFormat = DataFormat.TwosComplement), DefaultValue(PasteFormatType.Excel)]
    public PasteFormatType PasteFormatType
    {
      get { return _PasteFormatType; }
      set { _PasteFormatType = value; }
    }

    private readonly List<CategoryData> _Categories = new List<CategoryData>();
    [ProtoMember(34, Name="Categories", DataFormat = DataFormat.Default)]
    public List<CategoryData> Categories
    {
      get { return _Categories; }
    }

    private ActivateCellType _ActivateCellType = ActivateCellType.NextRow;
    [ProtoMember(35, IsRequired = false, Name="ActivateCellType", DataFormat = DataFormat.TwosComplement), DefaultValue(ActivateCellType.NextRow)]
    public ActivateCellType ActivateCellType
    {
      get { return _ActivateCellType; }
      set { _ActivateCellType = value; }
    }

    private bool _CustomTemplateOfferCollapsed = false;
    [ProtoMember(36, IsRequired = false, Name="CustomTemplateOfferCollapsed", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool CustomTemplateOfferCollapsed
    {
      get { return _CustomTemplateOfferCollapsed; }
      set { _CustomTemplateOfferCollapsed = value; }
    }

    /// <summary>
    /// An empty default, so an empty string is not written. A null assigned here is not written
    /// either and reads back as an empty string, and FilterTitles behaves the same way.
    /// </summary>
    private string _FilterCategories = "";
    [ProtoMember(37, IsRequired = false, Name="FilterCategories", DataFormat = DataFormat.Default), DefaultValue("")]
    public string FilterCategories
    {
      get { return _FilterCategories; }
      set { _FilterCategories = value; }
    }

    private bool _FilterAllDayItems = false;
    [ProtoMember(38, IsRequired = false, Name="FilterAllDayItems", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool FilterAllDayItems
    {
      get { return _FilterAllDayItems; }
      set { _FilterAllDayItems = value; }
    }

    private bool _FilterTimedItems = false;
    [ProtoMember(39, IsRequired = false, Name="FilterTimedItems", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool FilterTimedItems
    {
      get { return _FilterTimedItems; }
      set { _FilterTimedItems = value; }
    }

    private string _SubscriptionCode = "";
    [ProtoMember(40, IsRequired = false, Name="SubscriptionCode", DataFormat = DataFormat.Default), DefaultValue("")]
    public string SubscriptionCode
    {
      get { return _SubscriptionCode; }
      set { _SubscriptionCode = value; }
    }

    private string _OfflineLicenseFileName = "";
    [ProtoMember(41, IsRequired = false, Name="OfflineLicenseFileName", DataFormat = DataFormat.Default), DefaultValue("")]
    public string OfflineLicenseFileName
    {
      get { return _OfflineLicenseFileName; }
      set { _OfflineLicenseFileName = value; }
    }

    private CachedSubscriptionData _CachedSubscription = null;
    [ProtoMember(42, IsRequired = false, Name="CachedSubscription", DataFormat = DataFormat.Default), DefaultValue(null)]
    public CachedSubscriptionData CachedSubscription
    {
      get { return _CachedSubscription; }
      set { _CachedSubscription = value; }
    }

    private string _RegisteredTo = "";
    [ProtoMember(43, IsRequired = false, Name="RegisteredTo", DataFormat = DataFormat.Default), DefaultValue("")]
    public string RegisteredTo
    {
      get { return _RegisteredTo; }
      set { _RegisteredTo = value; }
    }

    /// <summary>
    /// Same encoding as DateLastCheckedForUpdates: a long varint with default 0, so a stored 0 and
    /// a missing field look the same after reading.
    /// </summary>
    private long _NagLastShown = 0;
    [ProtoMember(44, IsRequired = false, Name="NagLastShown", DataFormat = DataFormat.TwosComplement), DefaultValue(0L)]
    public long NagLastShown
    {
      get { return _NagLastShown; }
      set { _NagLastShown = value; }
    }

    /// <summary>
    /// The two flags here differ in polarity. ShowExampleCarousel writes tag 45 only when true,
    /// while IsFilterExpanded starts true, so only a collapsed filter writes tag 46.
    /// </summary>
    private bool _ShowExampleCarousel = false;
    [ProtoMember(45, IsRequired = false, Name="ShowExampleCarousel", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool ShowExampleCarousel
    {
      get { return _ShowExampleCarousel; }
      set { _ShowExampleCarousel = value; }
    }

    private bool _IsFilterExpanded = true;
    [ProtoMember(46, IsRequired = false, Name="IsFilterExpanded", DataFormat = DataFormat.Default), DefaultValue(true)]
    public bool IsFilterExpanded
    {
      get { return _IsFilterExpanded; }
      set { _IsFilterExpanded = value; }
    }

    /// <summary>
    /// CategoryFilterType and TitleFilterType share the FilterType enum but have separate tags, 47
    /// and 48, and each defaults to None, which is not written.
    /// </summary>
    private FilterType _CategoryFilterType = FilterType.None;
    [ProtoMember(47, IsRequired = false, Name="CategoryFilterType", DataFormat = DataFormat.TwosComplement), DefaultValue(FilterType.None)]
    public FilterType CategoryFilterType
    {
      get { return _CategoryFilterType; }
      set { _CategoryFilterType = value; }
    }

    private FilterType _TitleFilterType = FilterType.None;
    [ProtoMember(48, IsRequired = false, Name="TitleFilterType", DataFormat = DataFormat.TwosComplement), DefaultValue(FilterType.None)]
    public FilterType TitleFilterType
    {
      get { return _TitleFilterType; }
      set { _TitleFilterType = value; }
    }

    private string _FilterTitles = "";
    [ProtoMember(49, IsRequired = false, Name="FilterTitles", DataFormat = DataFormat.Default), DefaultValue("")]
    public string FilterTitles
    {
      get { return _FilterTitles; }
      set { _FilterTitles = value; }
    }

    /// <summary>
    /// This default has spaces on both sides of the parentheses, and both belong to the stored
    /// value.
    /// </summary>
    private string _CalendarNameTemplate = " ([Value]) ";
    [ProtoMember(50, IsRequired = false, Name="CalendarNameTemplate", DataFormat = DataFormat.Default), DefaultValue(" ([Value]) ")]
    public string CalendarNameTemplate
    {
      get { return _CalendarNameTemplate; }
      set { _CalendarNameTemplate = value; }
    }

    /// <summary>
    /// Shares its default "[Value] " with TimeTemplate, but the two have separate tags (30 and 51),
    /// so either can change without affecting the other.
    /// </summary>
    private string _TimeZoneTemplate = "[Value] ";
    [ProtoMember(51, IsRequired = false, Name="TimeZoneTemplate", DataFormat = DataFormat.Default), DefaultValue("[Value] ")]
    public string TimeZoneTemplate
    {
      get { return _TimeZoneTemplate; }
      set { _TimeZoneTemplate = value; }
    }

    /// <summary>
    /// Keeps fields with tags this class does not declare, such as any tag beyond 51, so they are
    /// written back out when the settings are saved again.
    /// </summary>
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
