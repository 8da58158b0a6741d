/*
 * Records which calendar ids were used with a template, keyed by the template's title, as a
 * protobuf-net message.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="RecentCalendarsForTemplate")]
	public class RecentCalendarsForTemplate : global::ProtoBuf.IExtensible
	{
		public RecentCalendarsForTemplate() {}
		
		private string _TemplateTitle = "";
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"TemplateTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string TemplateTitle
		{
			get { return _TemplateTitle; }
			set { _TemplateTitle = value; }
		}
		/// <summary>
		/// Read-only and never null. protobuf-net appends ids read from data to this list, so
		/// merging data into an instance that already holds ids adds to them rather than replacing
		/// them.
		/// </summary>
		private readonly List<string> _CalendarIds = new List<string>();
		[global::ProtoBuf.ProtoMember(2, Name=@"CalendarIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<string> CalendarIds
		{
			get { return _CalendarIds; }
		}
		/// <summary>
		/// Holds fields not declared here.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
