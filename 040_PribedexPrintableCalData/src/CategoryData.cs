/*
 * Names a category and can attach its appearance data, as a protobuf-net message.
 */
using System;
using System.ComponentModel;

using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="CategoryData")]
	public class CategoryData : global::ProtoBuf.IExtensible
	{
		public CategoryData() {}
		
		private string _Name = "";
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		/// <summary>
		/// Null by default. A null nested message is not written, and a message without field 2
		/// leaves this null, so readers must check it before use.
		/// </summary>
		private global::Pribedex.PrintableCal.Data.AppearanceData _Appearance = null;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Appearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public global::Pribedex.PrintableCal.Data.AppearanceData Appearance
		{
			get { return _Appearance; }
			set { _Appearance = value; }
		}
		/// <summary>
		/// Keeps unrecognized fields so they are written back on the next save.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
