/*
 * Holds a built-in table of paper sizes and looks entries up by PaperSize value. The list is built
 * once, on the first read of All, and the same List instance goes to every caller, so a change
 * made through it is seen everywhere. Get scans that list in order.
 */
using System.Collections.Generic;

namespace Pribedex.PrintableCal.Data.Utilities
{
    public static class PaperSizes
    {
        /// <summary>
        /// Null until All is first read.
        /// </summary>
        private static List<PaperInfo> _infoList;

        public static List<PaperInfo> All
        {
            get
            {
                if (_infoList == null)
                {
                    _infoList = new List<PaperInfo>();
                    // Default has no dimensions (0 by 0). The other entries are in inches, shorter
                    // side first; e.g. A4, 210 by 297 mm, is 8.27 by 11.69.
                    _infoList.Add(new PaperInfo(PaperSize.Default, 0, 0));
                    _infoList.Add(new PaperInfo(PaperSize.A3, 11.69, 16.54));
                    _infoList.Add(new PaperInfo(PaperSize.A4, 8.27, 11.69));
                    _infoList.Add(new PaperInfo(PaperSize.A5, 5.83, 8.27));
                    _infoList.Add(new PaperInfo(PaperSize.B4, 10.12, 14.33));
                    _infoList.Add(new PaperInfo(PaperSize.B5, 6.93, 9.84));
                    _infoList.Add(new PaperInfo(PaperSize.C4_Envelope, 9.02, 12.76));
                    _infoList.Add(new PaperInfo(PaperSize.C5_Envelope, 6.38, 9.02));
                    _infoList.Add(new PaperInfo(PaperSize.C6_Envelope, 4.49, 6.38));
                    _infoList.Add(new PaperInfo(PaperSize.DL_Envelope, 4.33, 8.66));
                    _infoList.Add(new PaperInfo(PaperSize.No9_Envelope, 3.88, 8.88));
                    _infoList.Add(new PaperInfo(PaperSize.No10_Envelope, 4.13, 9.5));
                    _infoList.Add(new PaperInfo(PaperSize.MonarchEnvelope, 3.88, 7.5));
                    _infoList.Add(new PaperInfo(PaperSize.Letter, 8.5, 11));
                    _infoList.Add(new PaperInfo(PaperSize.Ledger, 11, 17));
                    _infoList.Add(new PaperInfo(PaperSize.Legal, 8.5, 14));
                    _infoList.Add(new PaperInfo(PaperSize.Statement, 5.5, 8.5));
                    _infoList.Add(new PaperInfo(PaperSize.Executive, 7.25, 10.5));
                    _infoList.Add(new PaperInfo(PaperSize.Folio, 8.5, 13));
                }

                return _infoList;
            }
        }

        /// <summary>
        /// Returns the first entry whose Type matches, or null when the size is not in the table,
        /// so callers must check for null.
        /// </summary>
        public static PaperInfo Get(PaperSize type)
        {
            PaperInfo item = null;
            foreach (PaperInfo info in PaperSizes.All)
            {
                if (info.Type == type)
                {
                    item = info;
                    break;
                }
            }
            return item;
        }
    }
}
