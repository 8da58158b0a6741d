/*
 * Provides small helpers for this add-in. The application name comes from the description of the
 * current license type. The clipboard helpers read text flattened to one line and write text, both
 * swallowing clipboard errors. Two enums name the account choice and the kinds of tree nodes.
 */
using System;
using System.Runtime.InteropServices;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Clipboard = System.Windows.Forms.Clipboard;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
    class Util
    {
        public static string ApplicationName => LicenseValidator.Instance.LicenseType.GetDescription();


        /// <summary>
        /// Removes all CR and LF characters, then truncates to maxLen; returns null when the
        /// clipboard raises ExternalException.
        /// </summary>
        public static string GetSingleLineClipboardContent(int maxLen)
        {
            try
            {
                var content = Clipboard.GetText().Replace("\r", "").Replace("\n", "");
                if (content.Length > maxLen)
                    return content.Substring(0, maxLen);
                else
                    return content;
            }
            catch (ExternalException)
            {
                // no clipboard data
                return null;
            }
        }


        /// <summary>
        /// A failed copy is silently ignored, so callers get no signal that the text was not
        /// placed.
        /// </summary>
        public static void SetClipboard(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch (ExternalException)
            {
                // cannot copy text to clipboard
            }
        }
    }

    public enum AccountOption
    {
        UseExistingAccount,
        AddNewAccount
    } ;

    public enum CalendarNodeType
    {
        MyCalendarsRoot,
        OtherCalendarsRoot,
        TaskListsRoot,
        Calendar,
        TaskList,
    }
}
