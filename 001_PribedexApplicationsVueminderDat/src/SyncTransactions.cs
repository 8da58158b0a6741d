/*
 * Models sync transactions for protobuf-net. Each TransactionData names an item, a transaction
 * type and a user, and TransactionDataList carries them as a repeated message field in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"TransactionData")]
	public class TransactionData : IExtensible
	{
		private string _ItemId = "";
		[ProtoMember(1, IsRequired = false, Name = @"ItemId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string ItemId
		{
			get { return _ItemId; }
			set { _ItemId = value; }
		}

		private TransactionType _TransactionType;
		/// <summary>
		/// Written as a plain varint. A value equal to EventCalendarCreated is omitted on write,
		/// the same way the empty-string defaults of the other members are.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = @"TransactionType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(TransactionType.EventCalendarCreated)]
		public TransactionType TransactionType
		{
			get { return _TransactionType; }
			set { _TransactionType = value; }
		}

		private string _UserId = "";
		[ProtoMember(3, IsRequired = false, Name = @"UserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string UserId
		{
			get { return _UserId; }
			set { _UserId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable]
	[ProtoContract(Name = @"TransactionDataList")]
	public class TransactionDataList : IExtensible
	{
		/// <summary>
		/// Has no setter, so callers add to this single list rather than replace it.
		/// Deserialization appends each decoded TransactionData to it in wire order.
		/// </summary>
		private readonly System.Collections.Generic.List<TransactionData> _Transactions = new System.Collections.Generic.List<TransactionData>();
		[ProtoMember(1, Name = @"Transactions", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<TransactionData> Transactions
		{
			get { return _Transactions; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
