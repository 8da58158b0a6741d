/*
 * Holds the settings of a task calendar as one protobuf-net message: its group name and
 * identifier, appearance settings for overdue, regular and completed tasks, default values for new
 * tasks, a sequence counter, and nested Google sync and sharing settings. Every member is optional
 * with a DefaultValue equal to its initializer. Unchanged settings are therefore not written and
 * come back from the initializers on read. Nested messages default to null and stay null when
 * absent from the stream, so readers must check them before use.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"TaskCalendarData")]
	public class TaskCalendarData : IExtensible
	{
		private string _GroupName = "My Tasks";
		[ProtoMember(1, IsRequired = false, Name = @"GroupName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("My Tasks")]
		public string GroupName
		{
			get { return _GroupName; }
			set { _GroupName = value; }
		}

		/// <summary>
		/// Null is never written, so a calendar saved without this appearance reads back with it
		/// still null.
		/// </summary>
		private AppearanceData _OverdueAppearance = null;
		[ProtoMember(2, IsRequired = false, Name = @"OverdueAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public AppearanceData OverdueAppearance
		{
			get { return _OverdueAppearance; }
			set { _OverdueAppearance = value; }
		}

		private AppearanceData _RegularAppearance = null;
		[ProtoMember(3, IsRequired = false, Name = @"RegularAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public AppearanceData RegularAppearance
		{
			get { return _RegularAppearance; }
			set { _RegularAppearance = value; }
		}
		
		private AppearanceData _CompletedAppearance = null;
		[ProtoMember(4, IsRequired = false, Name = @"CompletedAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public AppearanceData CompletedAppearance
		{
			get { return _CompletedAppearance; }
			set { _CompletedAppearance = value; }
		}
		
		/// <summary>
		/// A whole TaskData embedded as a nested message, so its own member tags are independent of
		/// the ones in this class.
		/// </summary>
		private TaskData _DefaultTaskSettings = null;
		[ProtoMember(5, IsRequired = false, Name = @"DefaultTaskSettings", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public TaskData DefaultTaskSettings
		{
			get { return _DefaultTaskSettings; }
			set { _DefaultTaskSettings = value; }
		}

		private bool _DefaultAllDay = true;
		[ProtoMember(6, IsRequired = false, Name = @"DefaultAllDay", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(true)]
		public bool DefaultAllDay
		{
			get { return _DefaultAllDay; }
			set { _DefaultAllDay = value; }
		}

		/// <summary>
		/// Stored as a plain varint. The default 36000000000 is skipped on write, while any other
		/// value is written; for example, 0 takes two bytes, one for the tag and one for the value.
		/// </summary>
		private long _DefaultDurationTicks = 36000000000L;
		[ProtoMember(7, IsRequired = false, Name = @"DefaultDurationTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(36000000000L)]
		public long DefaultDurationTicks
		{
			get { return _DefaultDurationTicks; }
			set { _DefaultDurationTicks = value; }
		}

		private bool _DefaultHasDueDate = true;
		[ProtoMember(8, IsRequired = false, Name = @"DefaultHasDueDate", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(true)]
		public bool DefaultHasDueDate
		{
			get { return _DefaultHasDueDate; }
			set { _DefaultHasDueDate = value; }
		}
		
		private RunProgramSettings _DefaultRunProgram = null;
		[ProtoMember(9, IsRequired = false, Name = @"DefaultRunProgram", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public RunProgramSettings DefaultRunProgram
		{
			get { return _DefaultRunProgram; }
			set { _DefaultRunProgram = value; }
		}

		private bool _DefaultIsFloating = false;
		[ProtoMember(10, IsRequired = false, Name = @"DefaultIsFloating", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(false)]
		public bool DefaultIsFloating
		{
			get { return _DefaultIsFloating; }
			set { _DefaultIsFloating = value; }
		}
		
		/// <summary>
		/// The -1 default is kept off the wire; a negative value other than -1 costs ten bytes as a
		/// two's-complement varint.
		/// </summary>
		private long _DefaultStartTimeTicks = -1;
		[ProtoMember(11, IsRequired = false, Name = @"DefaultStartTimeTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(-1L)]
		public long DefaultStartTimeTicks
		{
			get { return _DefaultStartTimeTicks; }
			set { _DefaultStartTimeTicks = value; }
		}

		/// <summary>
		/// Like the other members, this is sent only when it differs from its default, so a
		/// calendar with Sequence 0 carries no tag 12.
		/// </summary>
		private long _Sequence = 0;
		[ProtoMember(12, IsRequired = false, Name = @"Sequence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(0L)]
		public long Sequence
		{
			get { return _Sequence; }
			set { _Sequence = value; }
		}
		
		private string _CalendarID = "";
		[ProtoMember(13, IsRequired = false, Name = @"CalendarID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string CalendarID
		{
			get { return _CalendarID; }
			set { _CalendarID = value; }
		}
		
		/// <summary>
		/// Stays null until assigned. Once set, the nested message is always written, so a
		/// GoogleTaskSyncSettings with every member unchanged still writes tag 14 as a zero-length
		/// message.
		/// </summary>
		private GoogleTaskSyncSettings _GoogleSync = null;
		[ProtoMember(14, IsRequired = false, Name = @"GoogleSync", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public GoogleTaskSyncSettings GoogleSync
		{
			get { return _GoogleSync; }
			set { _GoogleSync = value; }
		}

		private SharedCalendarSettings _Sharing = null;
		[ProtoMember(15, IsRequired = false, Name = @"Sharing", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public SharedCalendarSettings Sharing
		{
			get { return _Sharing; }
			set { _Sharing = value; }
		}

		/// <summary>
		/// Keeps unrecognized fields from the stream so they survive a read-then-write cycle.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
