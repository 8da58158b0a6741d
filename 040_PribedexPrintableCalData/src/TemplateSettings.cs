/*
 * Records a template's style string, its extended options and an optional nested OutputOptions as
 * one protobuf-net message, so a template's layout travels with its settings.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="TemplateSettings")]
	public class TemplateSettings : global::ProtoBuf.IExtensible
	{
		public TemplateSettings() {}
		
		private string _Style = "";
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Style", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Style
		{
			get { return _Style; }
			set { _Style = value; }
		}
		/// <summary>
		/// Never null and read-only. Decoded options are appended to this list in wire order.
		/// </summary>
		private readonly List<global::Pribedex.PrintableCal.Data.ExtendedOption> _ExtendedOptions = new List<global::Pribedex.PrintableCal.Data.ExtendedOption>();
		[global::ProtoBuf.ProtoMember(2, Name=@"ExtendedOptions", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::Pribedex.PrintableCal.Data.ExtendedOption> ExtendedOptions
		{
			get { return _ExtendedOptions; }
		}
	  
		/// <summary>
		/// Null unless assigned or read from data. A null OutputOptions is not written, so callers
		/// must handle null rather than expect the defaults that OutputOptions sets.
		/// </summary>
		private global::Pribedex.PrintableCal.Data.OutputOptions _OutputOptions = null;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"OutputOptions", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public global::Pribedex.PrintableCal.Data.OutputOptions OutputOptions
		{
			get { return _OutputOptions; }
			set { _OutputOptions = value; }
		}
		/// <summary>
		/// Preserves fields from other schema revisions across a read and write.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
