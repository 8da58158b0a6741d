/*
 * Describes one calendar chosen as a source: its type, name, id, location, prefix, whether it is
 * selected, an optional AppearanceData and a list of labelled ExtendedOption values. It is a
 * protobuf-net contract like its neighbours: scalar defaults are left off the wire and restored
 * from the field initializers on read.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Data
{

  [Serializable, ProtoContract(Name = "CalendarData")]
  public class CalendarData : IExtensible
  {
    private string _SourceType = "";
    [ProtoMember(1, IsRequired = false, Name="SourceType", DataFormat = DataFormat.Default), DefaultValue("")]
    public string SourceType
    {
      get { return _SourceType; }
      set { _SourceType = value; }
    }

    /// <summary>
    /// Null by default and not written when null. After reading a calendar saved without an
    /// appearance, this stays null and callers need a null check.
    /// </summary>
    private AppearanceData _Appearance = null;
    [ProtoMember(2, IsRequired = false, Name="Appearance", DataFormat = DataFormat.Default), DefaultValue(null)]
    public AppearanceData Appearance
    {
      get { return _Appearance; }
      set { _Appearance = value; }
    }

    private string _CalendarName = "";
    [ProtoMember(3, IsRequired = false, Name="CalendarName", DataFormat = DataFormat.Default), DefaultValue("")]
    public string CalendarName
    {
      get { return _CalendarName; }
      set { _CalendarName = value; }
    }

    private string _CalendarId = "";
    [ProtoMember(4, IsRequired = false, Name="CalendarId", DataFormat = DataFormat.Default), DefaultValue("")]
    public string CalendarId
    {
      get { return _CalendarId; }
      set { _CalendarId = value; }
    }

    private string _DataLocation = "";
    [ProtoMember(5, IsRequired = false, Name="DataLocation", DataFormat = DataFormat.Default), DefaultValue("")]
    public string DataLocation
    {
      get { return _DataLocation; }
      set { _DataLocation = value; }
    }

    /// <summary>
    /// The default is true, so only a deselected calendar writes tag 6; a record without it reads
    /// back as selected.
    /// </summary>
    private bool _Selected = true;
    [ProtoMember(6, IsRequired = false, Name="Selected", DataFormat = DataFormat.Default), DefaultValue(true)]
    public bool Selected
    {
      get { return _Selected; }
      set { _Selected = value; }
    }

    private string _Prefix = "";
    [ProtoMember(7, IsRequired = false, Name="Prefix", DataFormat = DataFormat.Default), DefaultValue("")]
    public string Prefix
    {
      get { return _Prefix; }
      set { _Prefix = value; }
    }

    /// <summary>
    /// Readonly with no setter, so the list is never null and callers change it in place.
    /// Deserialization fills it by adding items, and an empty list writes nothing.
    /// </summary>
    private readonly List<ExtendedOption> _ExtendedOptions = new List<ExtendedOption>();
    [ProtoMember(8, Name="ExtendedOptions", DataFormat = DataFormat.Default)]
    public List<ExtendedOption> ExtendedOptions
    {
      get { return _ExtendedOptions; }
    }

    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
