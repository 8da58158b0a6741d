/*
 * Holds one postal address as a protobuf-net message of six optional strings. ContactData uses it
 * for the single business and home addresses and for each entry in its MailingAddresses list. A
 * field is written only when it differs from the value in its DefaultValue attribute. A field
 * missing from the input keeps its initializer, so each initializer must equal its attribute.
 * Fields with tags this class does not declare are kept in the extension store and written back
 * out.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="AddressData")]
    public class AddressData : IExtensible
    {
        public AddressData() {}

        string _Street = "";
        [ProtoMember(1, IsRequired = false, Name=@"Street", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Street
        {
          get { return _Street; }
          set { _Street = value; }
        }
        string _City = "";
        [ProtoMember(2, IsRequired = false, Name=@"City", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string City
        {
          get { return _City; }
          set { _City = value; }
        }
        string _StateProvince = "";
        [ProtoMember(3, IsRequired = false, Name=@"StateProvince", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string StateProvince
        {
          get { return _StateProvince; }
          set { _StateProvince = value; }
        }
        string _ZIPPostalCode = "";
        [ProtoMember(4, IsRequired = false, Name=@"ZIPPostalCode", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string ZIPPostalCode
        {
          get { return _ZIPPostalCode; }
          set { _ZIPPostalCode = value; }
        }
        string _CountryRegion = "";
        [ProtoMember(5, IsRequired = false, Name=@"CountryRegion", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string CountryRegion
        {
          get { return _CountryRegion; }
          set { _CountryRegion = value; }
        }
        /// <summary>
        /// Defaults to "Home" rather than empty, so an address typed "Home" is not written at all.
        /// It reads back as "Home" only because the initializer matches DefaultValue. Changing one
        /// without the other turns such addresses into a different value after a round trip.
        /// </summary>
        string _Type = "Home";
        [ProtoMember(6, IsRequired = false, Name=@"Type", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("Home")]
        public string Type
        {
          get { return _Type; }
          set { _Type = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
