/*
 * Pairs a calendar source name with a list of extended options as a protobuf-net message. The list
 * is read-only and never null, so callers add to it rather than replace it.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="CalendarSourceSettings")]
	public class CalendarSourceSettings : global::ProtoBuf.IExtensible
	{
		public CalendarSourceSettings() {}
		
		private string _SourceName = "";
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SourceName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string SourceName
		{
			get { return _SourceName; }
			set { _SourceName = value; }
		}
		/// <summary>
		/// protobuf-net fills this repeated field by adding decoded items to the existing list. An
		/// empty list therefore writes nothing and reads back empty, not null.
		/// </summary>
		private readonly List<global::Pribedex.PrintableCal.Data.ExtendedOption> _ExtendedOptions = new List<global::Pribedex.PrintableCal.Data.ExtendedOption>();
		[global::ProtoBuf.ProtoMember(2, Name=@"ExtendedOptions", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<global::Pribedex.PrintableCal.Data.ExtendedOption> ExtendedOptions
		{
			get { return _ExtendedOptions; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
