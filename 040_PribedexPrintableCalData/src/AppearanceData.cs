/*
 * Holds the look of one rendered element (font, style flags, colours, alignment and border) as a
 * protobuf-net contract that CalendarData embeds. Each property is a plain get/set over a private
 * field whose initializer equals its DefaultValue attribute. protobuf-net skips a value equal to
 * that default when writing, and on reading the initializer supplies it. Unknown fields met while
 * reading are kept in the extension store and written back out.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using Pribedex.PrintableCal.Interfaces;


namespace Pribedex.PrintableCal.Data
{
  [Serializable, ProtoContract(Name = "AppearanceData")]
  public class AppearanceData : IExtensible
  {
    /// <summary>
    /// Keep the initializer identical to the DefaultValue below. A value matching the attribute is
    /// never written, so a reader gets whatever the initializer holds, and a mismatch would
    /// silently change the loaded font.
    /// </summary>
    private string _FontName = "Calibri";
    [ProtoMember(1, IsRequired = false, Name="FontName", DataFormat = DataFormat.Default), DefaultValue("Calibri")]
    public string FontName
    {
      get { return _FontName; }
      set { _FontName = value; }
    }

    private int _FontSize = 10;
    [ProtoMember(2, IsRequired = false, Name="FontSize", DataFormat = DataFormat.TwosComplement), DefaultValue(10)]
    public int FontSize
    {
      get { return _FontSize; }
      set { _FontSize = value; }
    }

    /// <summary>
    /// TwosComplement writes a plain varint, so any non-default negative colour takes ten bytes on
    /// the wire; a value equal to the default is not written at all.
    /// </summary>
    private int _ForeColorArgb = -16777216;
    [ProtoMember(3, IsRequired = false, Name="ForeColorArgb", DataFormat = DataFormat.TwosComplement), DefaultValue(-16777216)]
    public int ForeColorArgb
    {
      get { return _ForeColorArgb; }
      set { _ForeColorArgb = value; }
    }

    private bool _IsBold = false;
    [ProtoMember(4, IsRequired = false, Name="IsBold", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool IsBold
    {
      get { return _IsBold; }
      set { _IsBold = value; }
    }

    private bool _IsItalic = false;
    [ProtoMember(5, IsRequired = false, Name="IsItalic", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool IsItalic
    {
      get { return _IsItalic; }
      set { _IsItalic = value; }
    }

    private bool _IsUnderline = false;
    [ProtoMember(6, IsRequired = false, Name="IsUnderline", DataFormat = DataFormat.Default), DefaultValue(false)]
    public bool IsUnderline
    {
      get { return _IsUnderline; }
      set { _IsUnderline = value; }
    }

    private int _BackColor = -1;
    [ProtoMember(7, IsRequired = false, Name="BackColor", DataFormat = DataFormat.TwosComplement), DefaultValue(-1)]
    public int BackColor
    {
      get { return _BackColor; }
      set { _BackColor = value; }
    }

    private int _BorderColor = -1973791;
    [ProtoMember(8, IsRequired = false, Name="BorderColor", DataFormat = DataFormat.TwosComplement), DefaultValue(-1973791)]
    public int BorderColor
    {
      get { return _BorderColor; }
      set { _BorderColor = value; }
    }

    private HorizontalAlignment _HorizontalAlignment = HorizontalAlignment.LEFT;
    [ProtoMember(9, IsRequired = false, Name="HorizontalAlignment", DataFormat = DataFormat.TwosComplement), DefaultValue(HorizontalAlignment.LEFT)]
    public HorizontalAlignment HorizontalAlignment
    {
      get { return _HorizontalAlignment; }
      set { _HorizontalAlignment = value; }
    }

    private IExtension extensionObject;

    /// <summary>
    /// Tag 10 follows tag 9 even though this field sits after the extension store. Wire identity
    /// comes only from the tag number, so a new member needs an unused tag and existing tags must
    /// not be reused.
    /// </summary>
    private BorderThicknessType _BorderThickness = BorderThicknessType.Thin;
    [ProtoMember(10, IsRequired = false, Name = "BorderThickness", DataFormat = DataFormat.TwosComplement), DefaultValue(BorderThicknessType.Thin)]
    public BorderThicknessType BorderThickness
    {
      get { return _BorderThickness; }
      set { _BorderThickness = value; }
    }


    /// <summary>
    /// Creates the extension store only when asked to, and protobuf-net uses it to keep
    /// unrecognised fields so they survive a read and rewrite.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
