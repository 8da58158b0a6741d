/*
 * Describes how a task repeats, as a protobuf-net message: a count, a unit from the nested
 * RepeatValueType enum, and a CalculateUsingCompletionDate flag. With every member at its default
 * (0, NONE, false), the message encodes to zero bytes.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"TaskRepeatData")]
	public class TaskRepeatData : IExtensible
	{
		private int _RepeatValue = 0;
		[ProtoMember(1, IsRequired = false, Name = @"RepeatValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(0)]
		public int RepeatValue
		{
			get { return _RepeatValue; }
			set { _RepeatValue = value; }
		}

		/// <summary>
		/// The enum is written by its numeric value as a plain varint, so renumbering members
		/// changes how stored data reads back; for example, WEEKS is stored as 2.
		/// </summary>
		private RepeatValueType _RepeatType = RepeatValueType.NONE;
		[ProtoMember(2, IsRequired = false, Name = @"RepeatType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(RepeatValueType.NONE)]
		public RepeatValueType RepeatType
		{
			get { return _RepeatType; }
			set { _RepeatType = value; }
		}

		private bool _CalculateUsingCompletionDate = false;
		[ProtoMember(3, IsRequired = false, Name = @"CalculateUsingCompletionDate", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(false)]
		public bool CalculateUsingCompletionDate
		{
			get { return _CalculateUsingCompletionDate; }
			set { _CalculateUsingCompletionDate = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

		/// <summary>
		/// Nested inside TaskRepeatData, so code outside refers to it as
		/// TaskRepeatData.RepeatValueType.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name = @"RepeatValueType")]
		public enum RepeatValueType
		{

			[global::ProtoBuf.ProtoEnum(Name = @"NONE", Value = 0)]
			NONE = 0,
			[global::ProtoBuf.ProtoEnum(Name = @"DAYS", Value = 1)]
			DAYS = 1,
			[global::ProtoBuf.ProtoEnum(Name = @"WEEKS", Value = 2)]
			WEEKS = 2,
			[global::ProtoBuf.ProtoEnum(Name = @"MONTHS", Value = 3)]
			MONTHS = 3,
			[global::ProtoBuf.ProtoEnum(Name = @"YEARS", Value = 4)]
			YEARS = 4
		}
	}
}
