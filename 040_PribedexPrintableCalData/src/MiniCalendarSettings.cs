/*
 * Describes a grid of small month calendars as a protobuf-net message: a starting month as a tick
 * count, the grid shape, a font size and the fill order. Each initializer equals its DefaultValue,
 * which keeps values matching the default off the wire and restores them on read.
 */
using System;
using System.ComponentModel;

using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="MiniCalendarSettings")]
	public class MiniCalendarSettings : global::ProtoBuf.IExtensible
	{
		public MiniCalendarSettings() {}
		
		/// <summary>
		/// 0 is the default, so a missing field reads back as 0, not as any current date.
		/// </summary>
		private long _FirstMonthTicks = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FirstMonthTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long FirstMonthTicks
		{
			get { return _FirstMonthTicks; }
			set { _FirstMonthTicks = value; }
		}
		/// <summary>
		/// The defaults of 3 columns by 1 row give 3 × 1 = 3 cells. No check here rejects zero or
		/// negative sizes.
		/// </summary>
		private int _NumberOfColumns = (int)3;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"NumberOfColumns", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)3)]
		public int NumberOfColumns
		{
			get { return _NumberOfColumns; }
			set { _NumberOfColumns = value; }
		}
		private int _NumberOfRows = (int)1;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"NumberOfRows", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)1)]
		public int NumberOfRows
		{
			get { return _NumberOfRows; }
			set { _NumberOfRows = value; }
		}
		/// <summary>
		/// Defaults to 10 and, like the grid sizes, is stored without any range check.
		/// </summary>
		private int _FontSize = (int)10;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"FontSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue((int)10)]
		public int FontSize
		{
			get { return _FontSize; }
			set { _FontSize = value; }
		}
		/// <summary>
		/// Stored as the enum's integer value, so the numbering of MiniCalendarFlow members is part
		/// of the saved format.
		/// </summary>
		private global::Pribedex.PrintableCal.Data.MiniCalendarFlow _Flow = global::Pribedex.PrintableCal.Data.MiniCalendarFlow.AcrossThenDown;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Flow", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(global::Pribedex.PrintableCal.Data.MiniCalendarFlow.AcrossThenDown)]
		public global::Pribedex.PrintableCal.Data.MiniCalendarFlow Flow
		{
			get { return _Flow; }
			set { _Flow = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
