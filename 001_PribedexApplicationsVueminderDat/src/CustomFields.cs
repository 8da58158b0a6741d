/*
 * Groups custom field definitions by item kind, with one nested CustomFieldList each for contacts,
 * events, tasks and notes, plus a sync time, in one protobuf-net message. Each list starts null
 * and is written only once set, so a reader must null-check the kind it needs. Fields with tags
 * this class does not declare go to the extension store.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="CustomFields")]
    public class CustomFields : IExtensible
    {
        public CustomFields() {}

        CustomFieldList _ContactFields = null;
        [ProtoMember(1, IsRequired = false, Name=@"ContactFields", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public CustomFieldList ContactFields
        {
          get { return _ContactFields; }
          set { _ContactFields = value; }
        }
        CustomFieldList _EventFields = null;
        [ProtoMember(2, IsRequired = false, Name=@"EventFields", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public CustomFieldList EventFields
        {
          get { return _EventFields; }
          set { _EventFields = value; }
        }
        CustomFieldList _TaskFields = null;
        [ProtoMember(3, IsRequired = false, Name=@"TaskFields", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public CustomFieldList TaskFields
        {
          get { return _TaskFields; }
          set { _TaskFields = value; }
        }
        CustomFieldList _NoteFields = null;
        [ProtoMember(4, IsRequired = false, Name=@"NoteFields", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public CustomFieldList NoteFields
        {
          get { return _NoteFields; }
          set { _NoteFields = value; }
        }
        /// <summary>
        /// Stored as a raw long in plain varint form. The default 0 is not written, so an unset
        /// time and a time of 0 read back the same.
        /// </summary>
        long _SyncTimeTicks = (long)0L;
        [ProtoMember(5, IsRequired = false, Name=@"SyncTimeTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement), DefaultValue((long)0)]
        public long SyncTimeTicks
        {
          get { return _SyncTimeTicks; }
          set { _SyncTimeTicks = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
