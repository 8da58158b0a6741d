using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Requests;
using GalaSoft.MvvmLight;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// A tree node: either a root grouping (My calendars, Other calendars, Task lists) or a single
	/// calendar or task list whose IsChecked marks it for adding.
	/// </summary>
	public class CalendarNodeViewModel : ViewModelBase
	{
		bool _isChecked;
		bool _isExpanded;

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarNodeViewModel"/> class.
		/// </summary>
		/// <remarks>
		/// Use this to initialize the root nodes that don't actually correspond to a
		/// particular calendar or task list.  Those nodes are instantiated with one
		/// of thise values:
		/// 
		/// <list type="bullet">
		/// <item><see cref="CalendarNodeType.MyCalendarsRoot"/></item>
		/// <item><see cref="CalendarNodeType.OtherCalendarsRoot"/></item>
		/// <item><see cref="CalendarNodeType.TaskListsRoot"/></item>
		/// </list>
		/// </remarks>
		public CalendarNodeViewModel(CalendarNodeType type)
		{
			NodeType = type;

			// Non-root types leave Name null here; the other constructors set it afterwards.
			switch (type)
			{
				case CalendarNodeType.MyCalendarsRoot:
					Name = "My calendars";
					IsExpanded = true;
					break;

				case CalendarNodeType.OtherCalendarsRoot:
					Name = "Other calendars";
					IsExpanded = true;
					break;

				case CalendarNodeType.TaskListsRoot:
					Name = "Task lists";
					IsExpanded = true;
					break;
			}
		}

		public CalendarNodeViewModel(CalendarListEntry entry, bool useModernColor) : this(CalendarNodeType.Calendar)
		{
			Id = entry.Id;
			Name = entry.Summary;

			// Starts from a random appearance. The Google colour below replaces only the
			// background and border, and only when one is found.
			Appearance = DrawUtils.GetRandomAppearance();

			Color? c = null;
			if (!string.IsNullOrEmpty(entry.ColorId))
			{
				c = useModernColor ?
					GoogleColorTable.GetModernCalendarColor(entry.ColorId) :
					GoogleColorTable.GetClassicCalendarColor(entry.ColorId);
				// The colour table may not know the ColorId; when it doesn't, the entry's own
				// BackgroundColor is tried next.
				if (c.HasValue)
				{
					Appearance.BackgroundColor = c.Value;
					// The border is derived from the background with a brightness factor of 0.8.
					Appearance.BorderColor = RGBHSL.ModifyBrightness(Appearance.BackgroundColor, 0.8);
				}
			}

			if (!c.HasValue)
			{
				if (!string.IsNullOrEmpty(entry.BackgroundColor))
				{
					// FromHtml takes an HTML colour string such as "#a47ae2".
					Appearance.BackgroundColor = ColorTranslator.FromHtml(entry.BackgroundColor);
					Appearance.BorderColor = RGBHSL.ModifyBrightness(Appearance.BackgroundColor, 0.8);
				}
			}

			// The foreground depends only on the palette choice, not on the background that was
			// chosen.
			if (useModernColor)
				Appearance.ForeColor = Color.White;
			else
				Appearance.ForeColor = Color.Black;
		}

		public CalendarNodeViewModel(Google.Apis.Tasks.v1.Data.TaskList taskList) : this(CalendarNodeType.TaskList)
		{
			Id = taskList.Id;
			Name = taskList.Title;

			Appearance = DrawUtils.GetRandomAppearance();
		}

		/// <summary>
		/// The appearance to use for this calendar or task list.
		/// </summary>
		public IAppearance Appearance { get; }

		/// <summary>
		/// Gets a collection of (any?) checked calendars or task lists.
		/// </summary>
		public IList<CalendarNodeViewModel> CheckedCalendars
		{
			// Recursive: collects checked nodes at every depth, each parent before its children.
			get
			{
				var result = new List<CalendarNodeViewModel>();

				foreach (var node in AvailableCalendars)
				{
					if (node.IsChecked)
						result.Add(node);

					result.AddRange(node.CheckedCalendars);
				}

				return result;
			}
		}

		public ObservableCollection<CalendarNodeViewModel> AvailableCalendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

		public string Id { get; }

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (_isChecked != value)
				{
					_isChecked = value;
					RaisePropertyChanged("IsChecked");
				}
			}
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					RaisePropertyChanged("IsExpanded");
				}
			}
		}

		public string Name { get; }
		public CalendarNodeType NodeType { get; }
		public IDirectResponseSchema Response { get; }
	}
}
