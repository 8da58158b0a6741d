/*
 * Pairs a text label with an opaque byte payload as a protobuf-net contract, so CalendarData can
 * carry a list of such options.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using Pribedex.PrintableCal.Interfaces;


namespace Pribedex.PrintableCal.Data
{
  /// <summary>
  /// Data class holding a labelled option value.
  /// </summary>
  [Serializable, ProtoContract(Name = "ExtendedOption")]
  public class ExtendedOption : IExtensible
  {
    private string _Label = "";
    [ProtoMember(1, IsRequired = false, Name="Label", DataFormat = DataFormat.Default), DefaultValue("")]
    public string Label
    {
      get { return _Label; }
      set { _Label = value; }
    }

    /// <summary>
    /// Null by default and left off the wire when null, so an option saved without a payload reads
    /// back with a null Value.
    /// </summary>
    private byte[] _Value = null;
    [ProtoMember(2, IsRequired = false, Name="Value", DataFormat = DataFormat.Default), DefaultValue(null)]
    public byte[] Value
    {
      get { return _Value; }
      set { _Value = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
}
