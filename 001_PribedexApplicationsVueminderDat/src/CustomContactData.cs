/*
 * Carries one custom value on a contact as a protobuf-net message holding a field name, its value
 * and an identifier string. ContactData keeps these in its CustomData list.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="CustomContactData")]
    public class CustomContactData : IExtensible
    {
        public CustomContactData() {}
    
        /// <summary>
        /// Unlike the other strings here, it has no initializer and no DefaultValue, so a new
        /// instance starts with null. Because it is marked IsRequired, it is never skipped for
        /// matching a default.
        /// </summary>
        private string _FieldName;
        [ProtoMember(1, IsRequired = true, Name=@"FieldName", DataFormat = ProtoBuf.DataFormat.Default)]
        public string FieldName
        {
          get { return _FieldName; }
          set { _FieldName = value; }
        }
        string _FieldValue = "";
        [ProtoMember(2, IsRequired = false, Name=@"FieldValue", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string FieldValue
        {
          get { return _FieldValue; }
          set { _FieldValue = value; }
        }
        string _FieldId = "";
        [ProtoMember(3, IsRequired = false, Name=@"FieldId", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string FieldId
        {
          get { return _FieldId; }
          set { _FieldId = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
