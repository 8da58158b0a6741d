//---------------------------------------------------------------------
// Office's Enumeration: MsoZOrderCmd 
//---------------------------------------------------------------------
namespace Microsoft.Office.Core
{
	/// <summary>
	/// TypeIdentifier pairs a scope GUID with a full type name, so the runtime can treat this
	/// locally declared enum as the same type as any enum carrying the same pair in another
	/// assembly. The enum is therefore not bound to a referenced interop assembly. Its six members
	/// run from 0 through 5 with no gaps, and each crosses to COM as its underlying int.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoZOrderCmd")]
	public enum MsoZOrderCmd
	{
	
		
		/// <summary>
		/// Each SuppressMessage in this enum only silences the CA1709 casing rule, which would flag
		/// the lowercase mso prefix. It changes no name, value or runtime behaviour.
		/// SuppressMessageAttribute is conditional on the CODE_ANALYSIS symbol, so builds without
		/// that symbol do not emit it at all.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		msoBringToFront = 0,
	
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		msoSendToBack = 1,
	
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		msoBringForward = 2,
	
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		msoSendBackward = 3,
	
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		msoBringInFrontOfText = 4,
	
		
		/// <summary>
		/// msoSendBehindText is the highest value at 5. An int above 5 can still be cast to
		/// MsoZOrderCmd without error; it then matches no member, and ToString returns the bare
		/// number.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		msoSendBehindText = 5
	}

}
namespace Microsoft.Office.Interop.Excel
{
	//---------------------------------------------------------------------
	// Excel's Enumeration: XlPaperSize 
	//---------------------------------------------------------------------

	[System.Runtime.InteropServices.TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlPaperSize")]
	public enum XlPaperSize
	{
	
		/// <summary>
		/// Members are ordered by name, not by value. Sorting the values shows that the 42 members
		/// cover every integer from 1 through 41 exactly once, plus 256 for xlPaperUser, so no
		/// value is shared by two names. Zero has no member, so default(XlPaperSize) prints as 0
		/// and matches no comparison below.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaper10x14 = 16, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaper11x17 = 17, 
	
		/// <summary>
		/// xlPaperA3 is 8 and xlPaperA4 is 9. Neighbouring names are not neighbouring values here,
		/// so a check such as value &gt;= xlPaperA3 selects by number, not by any grouping the
		/// names suggest.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperA3 = 8, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperA4 = 9, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperA4Small = 10, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperA5 = 11, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperB4 = 12, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperB5 = 13, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperCsheet = 24, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperDsheet = 25, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelope10 = 20, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelope11 = 21, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelope12 = 22, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelope14 = 23, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelope9 = 19, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeB4 = 33, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeB5 = 34, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeB6 = 35, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeC3 = 29, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeC4 = 30, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeC5 = 28, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeC6 = 31, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeC65 = 32, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeDL = 27, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeItaly = 36, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopeMonarch = 37, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEnvelopePersonal = 38, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperEsheet = 26, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperExecutive = 7, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperFanfoldLegalGerman = 41, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperFanfoldStdGerman = 40, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperFanfoldUS = 39, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperFolio = 14, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperLedger = 4, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperLegal = 5, 
	
		/// <summary>
		/// xlPaperLetter holds 1, the lowest named value. A value from 1 to 41, or exactly 256, has
		/// a name in this enum; anything else, including 0 and negatives, does not.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperLetter = 1, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperLetterSmall = 2, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperNote = 18, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperQuarto = 15, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperStatement = 6, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperTabloid = 3, 
	
		/// <summary>
		/// xlPaperUser sits at 256, far outside the 1 to 41 run of the other members. A range test
		/// written as value &lt;= 41 would reject it, while Enum.IsDefined(typeof(XlPaperSize),
		/// value) accepts both cases. For example, 256 passes IsDefined and 42 fails it.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlPaperUser = 256
	}


	//---------------------------------------------------------------------
	// Excel's Class: Workbooks
	//---------------------------------------------------------------------

	[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000208DB-0000-0000-C000-000000000046"), 
		System.Reflection.DefaultMember("_Default"),
		System.Runtime.InteropServices.TypeIdentifier()]
	public interface Workbooks : System.Collections.IEnumerable
	{
	
		/// <summary>
		/// The managed signature has 15 parameters: Filename and 14 optional objects.
		/// LCIDConversion(15) makes the interop layer insert a locale identifier at zero-based
		/// index 15 of the unmanaged call, directly after CorruptLoad, and fill it from the calling
		/// thread's culture. Filename goes out as a BSTR. Each optional object goes out as a
		/// VARIANT (UnmanagedType.Struct). When a C# caller omits one, the compiler passes
		/// Missing.Value, which reaches COM as a not-found VARIANT. The result comes back as an
		/// interface pointer wrapped as Workbook, and DispId 1923 is the identifier used for
		/// late-bound calls.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="filename"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="bool")]
		[System.Runtime.InteropServices.DispId(1923), System.Runtime.InteropServices.LCIDConversion(15)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		Workbook Open([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Filename, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object UpdateLinks,
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ReadOnly, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Format, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Password, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object WriteResPassword, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Origin, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Delimiter, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Editable, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Notify, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Converter, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AddToMru, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Local, 
							[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object CorruptLoad);
		
	}



	//---------------------------------------------------------------------
	// Excel's Class: Range 
	//---------------------------------------------------------------------

	[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("00020846-0000-0000-C000-000000000046"), 
		System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual),
		System.Reflection.DefaultMember("_Default"),
		System.Runtime.InteropServices.TypeIdentifier()]
	public interface Range : System.Collections.IEnumerable
	{
	
		/// <summary>
		/// Destination is optional and marshaled as a VARIANT, so an omitted argument becomes
		/// Missing.Value exactly as in Workbooks.Open. The return value is also a VARIANT,
		/// unwrapped into a plain object, so callers must test or cast it before use. DispId 551
		/// identifies the method for dispatch calls. The two suppressions only cover the char
		/// type-name rule and the rule on members that match a language keyword.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="char"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId="Copy")]
		[System.Runtime.InteropServices.DispId(551)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		object Copy([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Destination);

	}



	//---------------------------------------------------------------------
	// Excel's Class: Sheets 
	//---------------------------------------------------------------------

	[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000208D7-0000-0000-C000-000000000046"), 
		System.Reflection.DefaultMember("_Default"),
		System.Runtime.InteropServices.TypeIdentifier()]
	public interface Sheets : System.Collections.IEnumerable
	{
	
		/// <summary>
		/// DispId -4 is the standard COM dispatch identifier for a collection's enumerator. The
		/// custom marshaler wraps the IEnumVARIANT that COM hands back into a managed IEnumerator,
		/// and that wrapping is what lets foreach walk a Sheets object. The new modifier is needed
		/// because IEnumerable already declares a GetEnumerator with the same signature. If the
		/// marshaler's assembly named in MarshalType cannot be loaded, the call fails when the
		/// enumerator is requested.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="System.Runtime.InteropServices.ComTypes.IEnumVARIANT")]
		[System.Runtime.InteropServices.DispId((-4))]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new System.Collections.IEnumerator GetEnumerator();
	}



	//---------------------------------------------------------------------
	// Excel's Class: PageSetup 
	//---------------------------------------------------------------------

	[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000208B4-0000-0000-C000-000000000046"), 
		System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual),
		System.Runtime.InteropServices.TypeIdentifier()]
	public interface PageSetup
	{
		/// <summary>
		/// DispId 1007 identifies this property for both get and set. The value crosses as the
		/// enum's underlying int, and no managed check is applied in either direction. A getter can
		/// therefore return a number with no XlPaperSize member, which C# stores without error. A
		/// setter passes any cast int straight through, so any rejection can only come from the COM
		/// side.
		/// </summary>
		[System.Runtime.InteropServices.DispId(1007)]
		XlPaperSize PaperSize { get; set; }
	}



}





namespace Microsoft.Office.Interop.Excel
{
	//---------------------------------------------------------------------
	// Excel's Enumeration: XlCalculation 
	//---------------------------------------------------------------------

	[System.Runtime.InteropServices.TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlCalculation")]
	public enum XlCalculation
	{
	
		/// <summary>
		/// XlCalculation values are not contiguous: the three members are two large negatives and a
		/// small positive. Zero is not a member, so an uninitialized field of this type equals none
		/// of them. Code that compares against these members should treat such a value as unknown
		/// rather than assuming one of the three.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlCalculationAutomatic = -4105, 
	
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlCalculationManual = -4135, 
	
		/// <summary>
		/// xlCalculationSemiautomatic is the only positive member, at 2. Ordering comparisons such
		/// as &lt; or &gt; on this enum follow these raw numbers: xlCalculationManual at -4135
		/// sorts below xlCalculationAutomatic at -4105, and both sort below 2.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
		xlCalculationSemiautomatic = 2
	}


}
