/*
 * Pairs one email address with a type label for the EmailAddresses list of ContactData, as a
 * protobuf-net message.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="EmailAddressData")]
    public class EmailAddressData : IExtensible
    {
        public EmailAddressData() {}

        /// <summary>
        /// Defaults to "Work", which is then not written. Changing the initializer without the
        /// DefaultValue would turn stored work addresses into the new value on read.
        /// </summary>
        string _Type = "Work";
        [ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("Work")]
        public string Type
        {
          get { return _Type; }
          set { _Type = value; }
        }
        string _EmailAddress = "";
        [ProtoMember(2, IsRequired = false, Name=@"EmailAddress", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string EmailAddress
        {
          get { return _EmailAddress; }
          set { _EmailAddress = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
