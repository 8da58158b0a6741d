/*
 * Holds four lists of string identifiers as one protobuf-net message, one repeated field per list
 * under tags 1 to 4. Fields it does not recognise are kept through the extension object, so they
 * survive being read and written again.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name=@"ItemLinkData")]
    public class ItemLinkData : IExtensible
    {
        
        /// <summary>
        /// Each list is readonly with only a getter, so protobuf-net fills the existing instance
        /// when reading, and an empty list writes nothing.
        /// </summary>
        private readonly List<string> _EventIds = new List<string>();
        [ProtoMember(1, Name=@"EventIds", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> EventIds
        {
            get { return _EventIds; }
        }

        private readonly List<string> _TaskIds = new List<string>();
        [ProtoMember(2, Name=@"TaskIds", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> TaskIds
        {
            get { return _TaskIds; }
        }
        
        private readonly List<string> _NoteIds = new List<string>();
        [ProtoMember(3, Name=@"NoteIds", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> NoteIds
        {
            get { return _NoteIds; }
        }

        private readonly List<string> _ContactIds = new List<string>();
        [ProtoMember(4, Name=@"ContactIds", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> ContactIds
        {
            get { return _ContactIds; }
        }
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
}
