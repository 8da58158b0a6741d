// Stand-in for Excel's Workbook (Microsoft.Office.Interop.Excel): Excel is a host program that
// can't be had here. Completed by the Excel stand-in's own issue.
namespace Microsoft.Office.Interop.Excel
{
    public interface Workbook
    {
    }
}
