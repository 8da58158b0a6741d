/*
 * Carries legend display options as a protobuf-net message, with colors packed into ints and the
 * selected categories held as a list of names. Non-zero initializers such as true and 1 must stay
 * equal to their DefaultValue attributes. protobuf-net omits a value equal to the attribute and
 * restores the initializer when the field is absent, so a mismatch would change values across a
 * save and load.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="LegendSettings")]
	public class LegendSettings : global::ProtoBuf.IExtensible
	{
		public LegendSettings() {}
		
		private bool _InsertLegendAsPicture = true;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"InsertLegendAsPicture", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(true)]
		public bool InsertLegendAsPicture
		{
			get { return _InsertLegendAsPicture; }
			set { _InsertLegendAsPicture = value; }
		}
		/// <summary>
		/// Defaults to 1. Nothing here enforces a lower bound, so 0 or negative values are stored
		/// as given.
		/// </summary>
		private int _MaxColumns = (int)1;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MaxColumns", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)1)]
		public int MaxColumns
		{
			get { return _MaxColumns; }
			set { _MaxColumns = value; }
		}
		/// <summary>
		/// 16777215 is 0x00FFFFFF. Read as ARGB, that is an alpha byte of 0 over full red, green
		/// and blue.
		/// </summary>
		private int _BackgroundColorARGB = (int)16777215;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"BackgroundColorARGB", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)16777215)]
		public int BackgroundColorARGB
		{
			get { return _BackgroundColorARGB; }
			set { _BackgroundColorARGB = value; }
		}
		private int _BorderColorARGB = (int)16777215;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"BorderColorARGB", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)16777215)]
		public int BorderColorARGB
		{
			get { return _BorderColorARGB; }
			set { _BorderColorARGB = value; }
		}
		/// <summary>
		/// -16777216 is 0xFF000000 in two's complement, an ARGB value with full alpha and zero
		/// color bytes. Negative colors encode as ten-byte varints under TwosComplement, though
		/// this default itself is skipped on write.
		/// </summary>
		private int _ForegroundColorARGB = (int)-16777216;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ForegroundColorARGB", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)-16777216)]
		public int ForegroundColorARGB
		{
			get { return _ForegroundColorARGB; }
			set { _ForegroundColorARGB = value; }
		}
		/// <summary>
		/// The enum is stored as its underlying integer, so reordering or renumbering LegendType
		/// members changes how saved settings read back.
		/// </summary>
		private global::Pribedex.PrintableCal.Data.LegendType _LegendType = global::Pribedex.PrintableCal.Data.LegendType.CalendarLegend;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"LegendType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(global::Pribedex.PrintableCal.Data.LegendType.CalendarLegend)]
		public global::Pribedex.PrintableCal.Data.LegendType LegendType
		{
			get { return _LegendType; }
			set { _LegendType = value; }
		}
		/// <summary>
		/// Category names as plain strings. Duplicates and empty strings are kept as given.
		/// </summary>
		private readonly List<string> _SelectedCategories = new List<string>();
		[global::ProtoBuf.ProtoMember(7, Name=@"SelectedCategories", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<string> SelectedCategories
		{
			get { return _SelectedCategories; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
