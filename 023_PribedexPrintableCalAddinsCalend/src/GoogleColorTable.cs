/*
 * Maps Google color ids to System.Drawing colors for calendars and events, in a classic and a
 * modern palette. Calendar colors are looked up by string key in a dictionary and return null when
 * the id is unknown. Event colors are parsed as integers, shifted to zero-based indexes into an
 * array, and fall back to white.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	public class GoogleColorTable
    {
		/// <summary>
		/// Classic calendar palette keyed by the strings "1" through "24". Keys are compared as
		/// exact strings, so "01" or " 1" does not match.
		/// </summary>
		static readonly Dictionary<string, Color> _classicCalendarColors = new Dictionary<string, Color>
		{
			{ "1", Color.FromArgb(172, 114, 94) },
			{ "2", Color.FromArgb(208, 107, 100) },
			{ "3", Color.FromArgb(248, 58, 34) },
			{ "4", Color.FromArgb(250, 87, 60) },
			{ "5", Color.FromArgb(255, 117, 55) },
			{ "6", Color.FromArgb(240, 147, 0) },
			{ "7", Color.FromArgb(66, 214, 146) },
			{ "8", Color.FromArgb(22, 167, 101) },
			{ "9", Color.FromArgb(123, 209, 72) },
			{ "10", Color.FromArgb(179, 220, 108) },
			{ "11", Color.FromArgb(251, 233, 131) },
			{ "12", Color.FromArgb(250, 209, 101) },
			{ "13", Color.FromArgb(146, 225, 192) },
			{ "14", Color.FromArgb(159, 225, 231) },
			{ "15", Color.FromArgb(159, 198, 231) },
			{ "16", Color.FromArgb(73, 134, 231) },
			{ "17", Color.FromArgb(156, 156, 255) },
			{ "18", Color.FromArgb(185, 154, 255) },
			{ "19", Color.FromArgb(194, 194, 194) },
			{ "20", Color.FromArgb(202, 189, 191) },
			{ "21", Color.FromArgb(204, 166, 172) },
			{ "22", Color.FromArgb(246, 145, 178) },
			{ "23", Color.FromArgb(205, 116, 230) },
			{ "24", Color.FromArgb(164, 122, 226) },
		};

		/// <summary>
		/// Classic event palette indexed by event color id minus one, so the order of entries must
		/// stay aligned with ids 1 to 11.
		/// </summary>
		static readonly Color[] _classicEventColors =
		{
			Color.FromArgb(164, 189, 252), // Lavender (#a4bdfc)
			Color.FromArgb(122, 231, 191), // Sage (#7ae7bf)
			Color.FromArgb(219, 173, 255), // Grape (#dbadff)
			Color.FromArgb(255, 136, 124), // Flamingo (#ff887c)
			Color.FromArgb(251, 215, 91), // Banana (#fbd75b)
			Color.FromArgb(255, 184, 120), // Tangerine (#ffb878)
			Color.FromArgb(70, 214, 219), // Peacock (#46d6db)
			Color.FromArgb(225, 225, 225), // Graphite (#e1e1e1)
			Color.FromArgb(84, 132, 237), // Blueberry (#5484ed)
			Color.FromArgb(81, 183, 73), // Basil (#51b749)
			Color.FromArgb(220, 33, 39), // Tomato (#dc2127)
		};

		/// <summary>
		/// Modern counterpart of the calendar palette, using the same 24 keys so either palette can
		/// serve the same id.
		/// </summary>
		static readonly Dictionary<string, Color> _modernCalendarColors = new Dictionary<string, Color>
		{
			{ "1", Color.FromArgb(121, 85, 72) },
			{ "2", Color.FromArgb(230, 124, 115) },
			{ "3", Color.FromArgb(213, 0, 0) },
			{ "4", Color.FromArgb(244, 81, 30) },
			{ "5", Color.FromArgb(239, 108, 0) },
			{ "6", Color.FromArgb(240, 147, 0) },
			{ "7", Color.FromArgb(0, 150, 136) },
			{ "8", Color.FromArgb(11, 128, 67) },
			{ "9", Color.FromArgb(124, 179, 66) },
			{ "10", Color.FromArgb(192, 202, 51) },
			{ "11", Color.FromArgb(228, 196, 65) },
			{ "12", Color.FromArgb(246, 191, 38) },
			{ "13", Color.FromArgb(51, 182, 121) },
			{ "14", Color.FromArgb(3, 155, 229) },
			{ "15", Color.FromArgb(66, 133, 244) },
			{ "16", Color.FromArgb(63, 81, 181) },
			{ "17", Color.FromArgb(121, 134, 203) },
			{ "18", Color.FromArgb(179, 157, 219) },
			{ "19", Color.FromArgb(97, 97, 97) },
			{ "20", Color.FromArgb(167, 155, 142) },
			{ "21", Color.FromArgb(173, 20, 87) },
			{ "22", Color.FromArgb(216, 27, 96) },
			{ "23", Color.FromArgb(142, 36, 170) },
			{ "24", Color.FromArgb(158, 105, 175) },
		};

		/// <summary>
		/// Modern event palette in the same order as the classic one, so a given id picks the same
		/// named color in both.
		/// </summary>
		static readonly Color[] _modernEventColors =
		{
			Color.FromArgb(121, 134, 203), // Lavender
			Color.FromArgb(51, 182, 121), // Sage
			Color.FromArgb(142, 36, 170), // Grape 
			Color.FromArgb(230, 124, 115), // Flamingo
			Color.FromArgb(246, 191, 38), // Banana
			Color.FromArgb(244, 81, 30), // Tangerine
			Color.FromArgb(3, 155, 229), // Peacock
			Color.FromArgb(97, 97, 97), // Graphite
			Color.FromArgb(63, 81, 181), // Blueberry
			Color.FromArgb(11, 128, 67), // Basil  
			Color.FromArgb(213, 0, 0), // Tomato
		};

		/// <summary>
		/// Returns null rather than a default color so callers can tell an unknown id apart. A null
		/// id makes TryGetValue throw instead.
		/// </summary>
		public static Color? GetClassicCalendarColor(string id)
		{
			Color color;

			if (_classicCalendarColors.TryGetValue(id, out color))
			{
				return color;
			}

			return null;
		}

		public static Color GetClassicEventColor(string id)
		{
			Color color = Color.White;

			// Example: "3" parses to 3, becomes index 2 and returns the third entry, while "0",
			// "12" or "abc" all fall through to white.
			if (int.TryParse(id, out int colorId))
			{
				// adjust from 1 - 11 to 0 - 10
				colorId--;

				if (colorId >= 0 && colorId < _classicEventColors.Length)
				{
					color = _classicEventColors[colorId];
				}
			}

			return color;
		}

		/// <summary>
		/// Does the same lookup as the classic version, but against the modern dictionary, and
		/// unknown ids give null.
		/// </summary>
		public static Color? GetModernCalendarColor(string id)
		{
			Color color;

			if (_modernCalendarColors.TryGetValue(id, out color))
			{
				return color;
			}

			return null;
		}

		public static Color GetModernEventColor(string id)
		{
			Color color = Color.White;

			if (int.TryParse(id, out int colorId))
			{
				// adjust from 1 - 11 to 0 - 10
				colorId--;

				// The bounds check stops ids outside 1 to 11 from indexing past the array, so
				// those ids return white.
				if (colorId >= 0 && colorId < _modernEventColors.Length)
				{
					color = _modernEventColors[colorId];
				}
			}

			return color;
		}
	}
}
