/*
 * Holds page and cell layout options for output as a protobuf-net message. Lengths are floats in
 * points, written as four-byte fixed-size values, alongside an orientation flag, an auto-fit flag
 * and the unit used for margins. Defaults come from the field initializers and are mirrored in
 * DefaultValue attributes. Values equal to the defaults are not written, and absent fields read
 * back as those defaults.
 */
using System;
using System.ComponentModel;

using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="OutputOptions")]
	public class OutputOptions : global::ProtoBuf.IExtensible
	{
		public OutputOptions() {}
		
		/// <summary>
		/// False by default, so without field 1 the orientation reads back as not portrait.
		/// </summary>
		private bool _IsOrientationPortrait = default(bool);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsOrientationPortrait", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool IsOrientationPortrait
		{
			get { return _IsOrientationPortrait; }
			set { _IsOrientationPortrait = value; }
		}
		/// <summary>
		/// FixedSize makes every float take four bytes whatever its value. Top and bottom padding
		/// default to 0, while left and right default to 2.
		/// </summary>
		private float _CellPaddingTopPts = default(float);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CellPaddingTopPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float CellPaddingTopPts
		{
			get { return _CellPaddingTopPts; }
			set { _CellPaddingTopPts = value; }
		}
		private float _CellPaddingBottomPts = default(float);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"CellPaddingBottomPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float CellPaddingBottomPts
		{
			get { return _CellPaddingBottomPts; }
			set { _CellPaddingBottomPts = value; }
		}
		/// <summary>
		/// The cast to float makes the initializer and the attribute the same single-precision
		/// value, which the default comparison relies on.
		/// </summary>
		private float _CellPaddingLeftPts = (float)2.0;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"CellPaddingLeftPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue((float)2.0)]
		public float CellPaddingLeftPts
		{
			get { return _CellPaddingLeftPts; }
			set { _CellPaddingLeftPts = value; }
		}
		private float _CellPaddingRightPts = (float)2.0;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"CellPaddingRightPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue((float)2.0)]
		public float CellPaddingRightPts
		{
			get { return _CellPaddingRightPts; }
			set { _CellPaddingRightPts = value; }
		}
		/// <summary>
		/// 21.6 points at 72 points per inch is 0.3 inch, and all four margins share this default.
		/// protobuf-net compares against the default exactly, so a margin that only nearly equals
		/// 21.6 is still written.
		/// </summary>
		private float _PageMarginTopPts = (float)21.6;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"PageMarginTopPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue((float)21.6)]
		public float PageMarginTopPts
		{
			get { return _PageMarginTopPts; }
			set { _PageMarginTopPts = value; }
		}
		private float _PageMarginBottomPts = (float)21.6;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"PageMarginBottomPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue((float)21.6)]
		public float PageMarginBottomPts
		{
			get { return _PageMarginBottomPts; }
			set { _PageMarginBottomPts = value; }
		}
		private float _PageMarginLeftPts = (float)21.6;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"PageMarginLeftPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue((float)21.6)]
		public float PageMarginLeftPts
		{
			get { return _PageMarginLeftPts; }
			set { _PageMarginLeftPts = value; }
		}
		private float _PageMarginRightPts = (float)21.6;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"PageMarginRightPts", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue((float)21.6)]
		public float PageMarginRightPts
		{
			get { return _PageMarginRightPts; }
			set { _PageMarginRightPts = value; }
		}
		/// <summary>
		/// Defaults to true, so false is the value that gets written. A message lacking field 10
		/// reads back as true.
		/// </summary>
		private bool _AutoFitToPageWidth = true;
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"AutoFitToPageWidth", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(true)]
		public bool AutoFitToPageWidth
		{
			get { return _AutoFitToPageWidth; }
			set { _AutoFitToPageWidth = value; }
		}
		/// <summary>
		/// The enum is saved as its integer. Inches is the default and so is omitted on write.
		/// </summary>
		private global::Pribedex.PrintableCal.Data.MarginUnits _MarginUnits = global::Pribedex.PrintableCal.Data.MarginUnits.Inches;
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"MarginUnits", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(global::Pribedex.PrintableCal.Data.MarginUnits.Inches)]
		public global::Pribedex.PrintableCal.Data.MarginUnits MarginUnits
		{
			get { return _MarginUnits; }
			set { _MarginUnits = value; }
		}
		/// <summary>
		/// Unknown fields are held here and written back out on the next write.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
