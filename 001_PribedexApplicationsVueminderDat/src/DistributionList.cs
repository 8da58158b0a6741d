/*
 * Names a list by ListId and holds its recipients in three independent string lists of ids, email
 * addresses and phone numbers, serialized with protobuf-net. Nothing here ties an entry in one
 * list to the entry at the same index in another, and duplicates are kept.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="DistributionList")]
    public class DistributionList : IExtensible
    {
        public DistributionList() {}
    
        /// <summary>
        /// Has no initializer, so it stays null until set. It is marked IsRequired, unlike the
        /// optional fields of the other messages here.
        /// </summary>
        private string _ListId;
        [ProtoMember(1, IsRequired = true, Name=@"ListId", DataFormat = ProtoBuf.DataFormat.Default)]
        public string ListId
        {
          get { return _ListId; }
          set { _ListId = value; }
        }
        /// <summary>
        /// Get-only, so callers add to this list rather than replace it, and a read fills it in
        /// place.
        /// </summary>
        private readonly List<string> _RecipientIds = new List<string>();
        [ProtoMember(2, Name=@"RecipientIds", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> RecipientIds
        {
          get { return _RecipientIds; }
        }
        private readonly List<string> _RecipientEmailAddresses = new List<string>();
        [ProtoMember(3, Name=@"RecipientEmailAddresses", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> RecipientEmailAddresses
        {
          get { return _RecipientEmailAddresses; }
        }
        private readonly List<string> _RecipientPhoneNumbers = new List<string>();
        [ProtoMember(4, Name=@"RecipientPhoneNumbers", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> RecipientPhoneNumbers
        {
          get { return _RecipientPhoneNumbers; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
