// Stand-in for the Infragistics WinForms library's shared enums (Infragistics.Win): the library
// can't be had here; these carry the values the project's designer code and callers name.
namespace Infragistics.Win
{
    /// <summary>
    /// Declares only enum names and members, with no explicit values, so each enum numbers its
    /// members from zero in declared order, and the first member is Default in all but two.
    /// </summary>
    public enum DefaultableBoolean { Default, True, False }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum GradientStyle { Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical, Rectangular, Circular, GlassTop50, GlassTop37, GlassTop20, VerticalBump, HorizontalBump }
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
    public enum UIElementBorderStyle { Default, None, Solid, Dotted, Dashed, Inset, Raised, InsetSoft, RaisedSoft, Etched, Rounded1, Rounded4, TwoColor, WindowsVista }
    public enum UIElementButtonStyle { Default, Button, Button3D, Flat, FlatBorderless, Office2003ToolbarButton, Office2007RibbonButton, PopupBorderless, WindowsVistaButton, ScenicRibbonButton }
    public enum TextRenderingMode { Default, GDI, GDIPlus, ClearTypeGridFit }
    public enum EmbeddableElementDisplayStyle { Default, Standard, Office2000, OfficeXP, Office2003, OfficeOutlook2003, VisualStudio2005, Office2007, WindowsVista, ScenicRibbon }
    public enum ToolTipDisplayStyle { Default, Standard, Office2007, BalloonTip, WindowsVista }
    public enum ToolTipImage { Default, None, Error, Info, Warning, Custom }
    public enum ScaleImage { Never, Always, OnlyWhenNeeded }
    public enum ButtonDisplayStyle { Always, Never, OnMouseEnter, OnMouseEnterOrFocus, OnMouseEnterOrFocusOrActive }
    public enum EditCheckStyle { Default, Check, Button, Custom }
    public enum DropDownStyle { Default, DropDown, DropDownList }
}
