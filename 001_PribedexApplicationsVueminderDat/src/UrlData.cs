/*
 * Pairs one web address with a type label for the Urls list of ContactData, as a protobuf-net
 * message.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="UrlData")]
    public class UrlData : IExtensible
    {
        public UrlData() {}

        /// <summary>
        /// Defaults to "Home Page", and string comparison is exact. An entry labelled "Home Page"
        /// writes only tag 2, while "home page" is written out in full.
        /// </summary>
        string _Type = "Home Page";
        [ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("Home Page")]
        public string Type
        {
          get { return _Type; }
          set { _Type = value; }
        }
        string _URL = "";
        [ProtoMember(2, IsRequired = false, Name=@"URL", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string URL
        {
          get { return _URL; }
          set { _URL = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
