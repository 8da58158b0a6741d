/*
 * Stores one dated entry of a contact as a type label and a tick count, written as a protobuf-net
 * message.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="DateData")]
    public class DateData : IExtensible
    {
        public DateData() {}

        /// <summary>
        /// Defaults to "Birthday", so a birthday entry writes only its ticks. A DateTicks of 0 is
        /// also skipped and reads back as 0.
        /// </summary>
        string _Type = "Birthday";
        [ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("Birthday")]
        public string Type
        {
          get { return _Type; }
          set { _Type = value; }
        }
        long _DateTicks = (long)0L;
        [ProtoMember(2, IsRequired = false, Name=@"DateTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement), DefaultValue((long)0)]
        public long DateTicks
        {
          get { return _DateTicks; }
          set { _DateTicks = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
