/*
 * Adds a calendar source for public calendars, exported for composition under the metadata name
 * SOURCE_NAME. ShowAddCalendarForm shows the picker and, after OK, adds one new source per checked
 * entry. The entry's URL serves as both the calendar id and the data location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.PublicCalendarSource
{
    /// <summary>
    /// The metadata name is SOURCE_NAME, which is what existing calendars are compared against
    /// when adding.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class PublicCalendarSource : CalendarSourceICS
    {
        /// <summary>
        /// Used both as the export metadata value and as the SourceName that existing calendars are
        /// matched against.
        /// </summary>
        public const string SOURCE_NAME = "Holidays, Sports, More";

        public override Image CalendarIcon => null;

        public override string CalendarIconXaml => Pribedex.PrintableCal.Addins.CalendarSources.PublicCalendarSource.Properties.Resources.Icon;

        public override bool IsFeatured => true;

        public override string SourceName => SOURCE_NAME;

        /// <summary>
        /// Returns a fresh, unconfigured instance; ShowAddCalendarForm fills in the properties of
        /// the ones it creates.
        /// </summary>
        public override ICalendarSource Create()
        {
            return new PublicCalendarSource();   
        }

        public override System.Windows.Forms.DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            var result = System.Windows.Forms.DialogResult.Cancel;
            var window = new AddPublicCalendarSourceWindow(calendars);
            if (window.ShowDialog() == true)
            {
                var vm = (AddPublicCalendarSourceViewModel) window.DataContext;
                // Only ids from this source are collected, so re-selecting an already added public
                // calendar does not duplicate it.
                var existingCalendarIds = new List<string>();

                foreach (var c in calendars)
                {
                    if (c.SourceName == SOURCE_NAME)
                    {
                        existingCalendarIds.Add(c.CalendarId);
                    }
                }

                foreach (var calendarItem in vm.CheckedCalendars)
                {
                    // A URL checked more than once, such as one in two categories, is added once
                    // per check, because the list is not updated inside the loop.
                    if (!existingCalendarIds.Contains(calendarItem.Url))
                    {
                        var calendar = new PublicCalendarSource
                        {
                            ItemAppearance = DrawUtils.GetRandomAppearance(),
                            CalendarId = calendarItem.Url, 
                            CalendarName = calendarItem.Name, 
                            DataLocation = calendarItem.Url
                        };
                        calendars.Add(calendar);
                    }
                }

                // OK is returned after any confirmed dialog, even if nothing new was added.
                result = System.Windows.Forms.DialogResult.OK;
            }

            return result;
        }
    }
}
