/*
 * Defines a protobuf-net message for one custom field on a task: a name, a value and an identifier
 * under wire tags 1 to 3. It also has an extension slot that keeps unknown fields.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"CustomTaskData")]
	public class CustomTaskData : IExtensible
	{
		private string _FieldName;
		/// <summary>
		/// Marked required, so protobuf-net writes the name on every serialization instead of
		/// skipping it when it matches a default, as it does for the two optional members below.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = @"FieldName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string FieldName
		{
			get { return _FieldName; }
			set { _FieldName = value; }
		}

		private string _FieldValue = "";
		[ProtoMember(2, IsRequired = false, Name = @"FieldValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string FieldValue
		{
			get { return _FieldValue; }
			set { _FieldValue = value; }
		}
		
		private string _FieldId = "";
		[ProtoMember(3, IsRequired = false, Name = @"FieldId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string FieldId
		{
			get { return _FieldId; }
			set { _FieldId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
