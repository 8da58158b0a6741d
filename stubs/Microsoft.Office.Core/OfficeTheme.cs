// Stand-in for Office's theme objects (Microsoft.Office.Core): Office is a host program that can't
// be had here. A host (the Excel stand-in) implements them over its own workbook.
namespace Microsoft.Office.Core
{
    public interface OfficeTheme
    {
        ThemeColorScheme ThemeColorScheme { get; }
    }

    public interface ThemeColorScheme
    {
        void Load(string FileName);
        void Save(string FileName);
    }
}
