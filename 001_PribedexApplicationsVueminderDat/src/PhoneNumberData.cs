/*
 * Pairs one phone number with a type label for the PhoneNumbers list of ContactData, as a
 * protobuf-net message.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="PhoneNumberData")]
    public class PhoneNumberData : IExtensible
    {
        public PhoneNumberData() {}

        /// <summary>
        /// Defaults to "Mobile", so a mobile entry writes only its number. The number is kept as
        /// text with no format check.
        /// </summary>
        string _Type = "Mobile";
        [ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("Mobile")]
        public string Type
        {
          get { return _Type; }
          set { _Type = value; }
        }
        string _PhoneNumber = "";
        [ProtoMember(2, IsRequired = false, Name=@"PhoneNumber", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string PhoneNumber
        {
          get { return _PhoneNumber; }
          set { _PhoneNumber = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
