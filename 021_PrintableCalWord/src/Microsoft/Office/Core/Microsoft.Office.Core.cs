namespace Microsoft.Office.Core
{
	// Enums

	/// <summary>
	/// Specifies a tri-state Boolean value.
	/// </summary> 
	[System.Runtime.InteropServices.TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
	public enum MsoTriState
	{
		/// <summary>
		/// msoTrue is -1, the COM VARIANT_BOOL value for true, not 1. Compare results with msoTrue
		/// or msoFalse rather than with 1 or a cast to bool, because msoCTrue is a separate value.
		/// </summary>
		msoTrue = -1,
		msoFalse = 0,
		msoCTrue = 1,
		/// <summary>
		/// Toggles the setting (for example, if it was right-aligned, msoTriStateToggle aligns
		/// the object centered, and vice versa).
		/// </summary> 
		msoTriStateToggle = -3,
		/// <summary>
		/// The text in a placeholder has mixed attributes (for example, both italic and not
		/// italic).
		/// </summary> 
		msoTriStateMixed = -2,
	};

	/// <summary>
	/// Specifies or indicates the size of the specified control that appears in the user
	/// interface (UI).
	/// </summary> 
	[System.Runtime.InteropServices.TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.RibbonControlSize")]
	public enum RibbonControlSize
	{
		/// <summary>
		/// The control that appears in the UI is displayed as a regular control.
		/// </summary> 
		RibbonControlSizeRegular = 0,
		/// <summary>
		/// The control that appears in the UI is displayed as a large control.
		/// </summary> 
		RibbonControlSizeLarge = 1,
	};
}
