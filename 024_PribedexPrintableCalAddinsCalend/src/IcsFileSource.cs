/*
 * Implements an offline calendar source, exported through MEF, that reads a local iCalendar file.
 * ShowAddCalendarForm lets the user pick one .ics file and builds a new instance pointing at it.
 * It then adds that instance to the supplied collection. The display name comes from the inherited
 * GetCalendarNameFromFile, or from the file name when that yields nothing.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Pribedex.PrintableCal.Addins.CalendarSources.IcsFileSource.Properties;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

#endregion

namespace Pribedex.PrintableCal.Addins.CalendarSources.IcsFileSource
{
    /// <summary>
    /// The Export and SourceName metadata let a MEF container discover this class as an
    /// ICalendarSource keyed by SOURCE_NAME.
    /// </summary>
    [Export(typeof (ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class IcsFileSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "iCalendar File";

        public override Image CalendarIcon => Resources.ics_file;


        public override string CalendarIconXaml => Resources.Icon;

        public override bool IsOnline => false;

        public override ICalendarSource Create()
        {
            return new IcsFileSource();
        }

        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            // Starts as Cancel, so a dismissed dialog and a caught exception both report Cancel.
            var ret = DialogResult.Cancel;
            try
            {
                using (var dlg = new OpenFileDialog())
                {
                    dlg.CheckFileExists = true;
                    dlg.DefaultExt = "ics";
                    dlg.Filter = @"iCalendar (*.ics)|*.ics";
                    dlg.Multiselect = false;
                    dlg.Title = "Choose an iCalendar File";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        var chosenFile = dlg.FileName;
                        var newIcsCalendar = new IcsFileSource();
                        var calendarName = GetCalendarNameFromFile(chosenFile);
                        if (string.IsNullOrEmpty(calendarName))
                        {
                            // Fallback example: a file named "work.ics" gives the calendar name
                            // "work".
                            calendarName = new FileInfo(chosenFile).Name.Replace(".ics", "");
                        }
                        newIcsCalendar.ItemAppearance = DrawUtils.GetRandomAppearance();
                        newIcsCalendar.DataLocation = chosenFile;
                        // The path doubles as the calendar ID, so adding the same file twice
                        // yields the same ID.
                        newIcsCalendar.CalendarId = chosenFile;
                        newIcsCalendar.CalendarName = calendarName;
                        calendars.Add(newIcsCalendar);
                        ret = DialogResult.OK;
                    }
                }
            }
            catch (Exception x)
            {
                // Any exception, including one from calendars.Add, is shown to the user instead of
                // propagating, and ret stays Cancel.
                FormError.ShowError(x);
            }
            return ret;
        }

        public override string SourceName
        {
            get { return SOURCE_NAME; }
        }
    }
}
