/*
 * Stores a named preset of calendar selections and item filters as a protobuf-net message.
 * Calendar ids are a read-only list, the category and title filters each pair a FilterType with a
 * string, and two flags concern all-day and timed items. Every member starts at a default that
 * protobuf-net leaves off the wire, so a fresh preset serializes to an empty message until members
 * change.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="PresetData")]
	public class PresetData : global::ProtoBuf.IExtensible
	{
		public PresetData() {}
		
		private string _Name = "";
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		/// <summary>
		/// A repeated field, filled by appending during deserialization. The order and any
		/// duplicate ids are kept as given.
		/// </summary>
		private readonly List<string> _CalendarIds = new List<string>();
		[global::ProtoBuf.ProtoMember(2, Name=@"CalendarIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<string> CalendarIds
		{
			get { return _CalendarIds; }
		}
	  
		/// <summary>
		/// Defaults to None. As an enum it is written as its integer value, so the numbering of
		/// FilterType members is part of the saved format.
		/// </summary>
		private global::Pribedex.PrintableCal.Data.FilterType _CategoryFilterType = global::Pribedex.PrintableCal.Data.FilterType.None;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"CategoryFilterType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(global::Pribedex.PrintableCal.Data.FilterType.None)]
		public global::Pribedex.PrintableCal.Data.FilterType CategoryFilterType
		{
			get { return _CategoryFilterType; }
			set { _CategoryFilterType = value; }
		}
		private global::Pribedex.PrintableCal.Data.FilterType _TitleFilterType = global::Pribedex.PrintableCal.Data.FilterType.None;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"TitleFilterType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(global::Pribedex.PrintableCal.Data.FilterType.None)]
		public global::Pribedex.PrintableCal.Data.FilterType TitleFilterType
		{
			get { return _TitleFilterType; }
			set { _TitleFilterType = value; }
		}
		/// <summary>
		/// A single string rather than a list. This type does not split or parse it, so any
		/// separator format is up to its callers.
		/// </summary>
		private string _FilterCategories = "";
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"FilterCategories", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string FilterCategories
		{
			get { return _FilterCategories; }
			set { _FilterCategories = value; }
		}
		/// <summary>
		/// Paired with TitleFilterType the way FilterCategories pairs with CategoryFilterType, and
		/// likewise stored untouched.
		/// </summary>
		private string _FilterTitles = "";
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"FilterTitles", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string FilterTitles
		{
			get { return _FilterTitles; }
			set { _FilterTitles = value; }
		}
		/// <summary>
		/// Both item flags default to false and are written only when true.
		/// </summary>
		private bool _FilterAllDayItems = default(bool);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"FilterAllDayItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool FilterAllDayItems
		{
			get { return _FilterAllDayItems; }
			set { _FilterAllDayItems = value; }
		}
		private bool _FilterTimedItems = default(bool);
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"FilterTimedItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool FilterTimedItems
		{
			get { return _FilterTimedItems; }
			set { _FilterTimedItems = value; }
		}
		/// <summary>
		/// Keeps unknown fields so they survive a read and write.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
