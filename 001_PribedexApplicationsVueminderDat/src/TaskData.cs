/*
 * Describes one task as a protobuf-net message with 29 fields covering identity, text, categories,
 * priority, completion state, repeat and reminder settings, appearance, links to other items and
 * files, and start and end date kinds. Subtasks holds further TaskData messages, so one task
 * encodes a whole tree. ParentId and the two TaskRefId strings point at other tasks by identifier
 * only. Two nested enums fix the wire numbers for date kinds and status. Every member with a
 * DefaultValue sets the same value in its initializer, which is what lets omitted fields read back
 * correctly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"TaskData")]
	public class TaskData : IExtensible
	{
		private string _UID = "";
		[ProtoMember(1, IsRequired = false, Name = @"UID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string UID
		{
			get { return _UID; }
			set { _UID = value; }
		}
		
		/// <summary>
		/// Long values use TwosComplement, a plain varint; 0 is the default and is left off the
		/// wire.
		/// </summary>
		private long _TimeStampTicks = 0;
		[ProtoMember(2, IsRequired = false, Name = @"TimeStampTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(0L)]
		public long TimeStampTicks
		{
			get { return _TimeStampTicks; }
			set { _TimeStampTicks = value; }
		}

		private string _Details = "";
		[ProtoMember(3, IsRequired = false, Name = @"Details", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Details
		{
			get { return _Details; }
			set { _Details = value; }
		}

		private readonly System.Collections.Generic.List<string> _Categories = new System.Collections.Generic.List<string>();
		[ProtoMember(4, Name = @"Categories", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> Categories
		{
			get { return _Categories; }
		}

		/// <summary>
		/// Priority starts at 10, matching its DefaultValue, so a task at 10 carries no Priority
		/// field and takes 10 from the initializer on read.
		/// </summary>
		private int _Priority = 10;
		[ProtoMember(5, IsRequired = false, Name = @"Priority", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(10)]
		public int Priority
		{
			get { return _Priority; }
			set { _Priority = value; }
		}

		private string _Creator = "";
		[ProtoMember(6, IsRequired = false, Name = @"Creator", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Creator
		{
			get { return _Creator; }
			set { _Creator = value; }
		}

		/// <summary>
		/// Completed, CompletedDateTicks, Status, CurrentStatus and PercentComplete are separate
		/// fields. No code here keeps them in agreement, so setting one does not change another.
		/// </summary>
		private bool _Completed = false;
		[ProtoMember(7, IsRequired = false, Name = @"Completed", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(false)]
		public bool Completed
		{
			get { return _Completed; }
			set { _Completed = value; }
		}

		private long _CompletedDateTicks = 0;
		[ProtoMember(8, IsRequired = false, Name = @"CompletedDateTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(0L)]
		public long CompletedDateTicks
		{
			get { return _CompletedDateTicks; }
			set { _CompletedDateTicks = value; }
		}
		
		/// <summary>
		/// Repeat, Reminder, CustomAppearance and ItemLinks are optional nested messages; null is
		/// not written and stays null after reading.
		/// </summary>
		private TaskRepeatData _Repeat = null;
		[ProtoMember(9, IsRequired = false, Name = @"Repeat", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public TaskRepeatData Repeat
		{
			get { return _Repeat; }
			set { _Repeat = value; }
		}

		/// <summary>
		/// These are getter-only lists. protobuf-net adds the entries it reads to the existing
		/// list, so merging into an object that already holds entries appends to them rather than
		/// replacing them.
		/// </summary>
		private readonly System.Collections.Generic.List<string> _AssignedTo = new System.Collections.Generic.List<string>();
		[ProtoMember(10, Name = @"AssignedTo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> AssignedTo
		{
			get { return _AssignedTo; }
		}

		private ReminderSettings _Reminder = null;
		[ProtoMember(11, IsRequired = false, Name = @"Reminder", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public ReminderSettings Reminder
		{
			get { return _Reminder; }
			set { _Reminder = value; }
		}

		private AppearanceData _CustomAppearance = null;
		[ProtoMember(12, IsRequired = false, Name = @"CustomAppearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public AppearanceData CustomAppearance
		{
			get { return _CustomAppearance; }
			set { _CustomAppearance = value; }
		}

		private string _Status = "";
		[ProtoMember(13, IsRequired = false, Name = @"Status", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Status
		{
			get { return _Status; }
			set { _Status = value; }
		}

		/// <summary>
		/// Each subtask is a full TaskData written as a nested message, and its own Subtasks nest
		/// again, so encoding walks the tree depth-first. The data must form a tree: a task
		/// reachable from its own Subtasks cannot be expressed as nested messages.
		/// </summary>
		private readonly System.Collections.Generic.List<TaskData> _Subtasks = new System.Collections.Generic.List<TaskData>();
		[ProtoMember(14, Name = @"Subtasks", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<TaskData> Subtasks
		{
			get { return _Subtasks; }
		}
		
		private long _SequenceNumber = 0;
		[ProtoMember(15, IsRequired = false, Name = @"SequenceNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(0L)]
		public long SequenceNumber
		{
			get { return _SequenceNumber; }
			set { _SequenceNumber = value; }
		}

		private bool _IsFloating = false;
		[ProtoMember(16, IsRequired = false, Name = @"IsFloating", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(false)]
		public bool IsFloating
		{
			get { return _IsFloating; }
			set { _IsFloating = value; }
		}

		/// <summary>
		/// CustomData here holds CustomTaskData entries under tag 17, a different type from the
		/// CustomData list in NoteData.
		/// </summary>
		private readonly System.Collections.Generic.List<CustomTaskData> _CustomData = new System.Collections.Generic.List<CustomTaskData>();
		[ProtoMember(17, Name = @"CustomData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<CustomTaskData> CustomData
		{
			get { return _CustomData; }
		}
		
		private ItemLinkData _ItemLinks = null;
		[ProtoMember(18, IsRequired = false, Name = @"ItemLinks", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public ItemLinkData ItemLinks
		{
			get { return _ItemLinks; }
			set { _ItemLinks = value; }
		}

		private readonly System.Collections.Generic.List<string> _FileLinks = new System.Collections.Generic.List<string>();
		[ProtoMember(19, Name = @"FileLinks", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> FileLinks
		{
			get { return _FileLinks; }
		}

		/// <summary>
		/// ParentId links a task to another by an identifier string, separately from the Subtasks
		/// nesting; the default is not written.
		/// </summary>
		private string _ParentId = "";
		[ProtoMember(20, IsRequired = false, Name = @"ParentId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string ParentId
		{
			get { return _ParentId; }
			set { _ParentId = value; }
		}

		/// <summary>
		/// StartDateType and EndDateType default to UNKNOWN, wire value 0, so a task whose date
		/// kinds were never set writes neither field.
		/// </summary>
		private TaskData.DateType _StartDateType = DateType.UNKNOWN;
		[ProtoMember(21, IsRequired = false, Name = @"StartDateType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(TaskData.DateType.UNKNOWN)]
		public TaskData.DateType StartDateType
		{
			get { return _StartDateType; }
			set { _StartDateType = value; }
		}
		
		private TaskData.DateType _EndDateType = DateType.UNKNOWN;
		[ProtoMember(22, IsRequired = false, Name = @"EndDateType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(TaskData.DateType.UNKNOWN)]
		public TaskData.DateType EndDateType
		{
			get { return _EndDateType; }
			set { _EndDateType = value; }
		}

		/// <summary>
		/// PercentComplete is a plain int; nothing here limits it to any range.
		/// </summary>
		private int _PercentComplete = 0;
		[ProtoMember(23, IsRequired = false, Name = @"PercentComplete", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(0)]
		public int PercentComplete
		{
			get { return _PercentComplete; }
			set { _PercentComplete = value; }
		}

		/// <summary>
		/// StartDateTaskRefId and EnddateTaskRefId hold another task's identifier as text. Stored
		/// data relies on the tag numbers 24 and 25, not on the property names.
		/// </summary>
		private string _StartDateTaskRefId = "";
		[ProtoMember(24, IsRequired = false, Name = @"StartDateTaskRefId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string StartDateTaskRefId
		{
			get { return _StartDateTaskRefId; }
			set { _StartDateTaskRefId = value; }
		}
		
		private string _EnddateTaskRefId = "";
		[ProtoMember(25, IsRequired = false, Name = @"EnddateTaskRefId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string EnddateTaskRefId
		{
			get { return _EnddateTaskRefId; }
			set { _EnddateTaskRefId = value; }
		}

		/// <summary>
		/// CurrentStatus defaults to NOT_STARTED, wire value 0, and is separate from the free-text
		/// Status under tag 13.
		/// </summary>
		private TaskData.StatusType _CurrentStatus = StatusType.NOT_STARTED;
		[ProtoMember(26, IsRequired = false, Name = @"CurrentStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(TaskData.StatusType.NOT_STARTED)]
		public TaskData.StatusType CurrentStatus
		{
			get { return _CurrentStatus; }
			set { _CurrentStatus = value; }
		}
		
		/// <summary>
		/// SyncedWithGoogle is only a stored flag; nothing in this class performs any syncing.
		/// </summary>
		private bool _SyncedWithGoogle = false;
		[ProtoMember(27, IsRequired = false, Name = @"SyncedWithGoogle", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(false)]
		public bool SyncedWithGoogle
		{
			get { return _SyncedWithGoogle; }
			set { _SyncedWithGoogle = value; }
		}

		private bool _Locked = false;
		[ProtoMember(28, IsRequired = false, Name = @"Locked", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(false)]
		public bool Locked
		{
			get { return _Locked; }
			set { _Locked = value; }
		}
		
		/// <summary>
		/// Tag 29 is the highest in use. A new member needs a fresh number, since a reused tag
		/// would misread stored tasks.
		/// </summary>
		private readonly System.Collections.Generic.List<string> _DefaultRecipientIds = new System.Collections.Generic.List<string>();
		[ProtoMember(29, Name = @"DefaultRecipientIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> DefaultRecipientIds
		{
			get { return _DefaultRecipientIds; }
		}

		/// <summary>
		/// Keeps fields from the wire that match no member, so a task that is read and saved again
		/// still carries them.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

		/// <summary>
		/// Each member's ProtoEnum Value is its wire number, so reordering the names changes
		/// nothing but renumbering remaps stored tasks. A missing field leaves the initializer's
		/// UNKNOWN, which is 0.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name = @"DateType")]
		public enum DateType
		{

			[global::ProtoBuf.ProtoEnum(Name = @"UNKNOWN", Value = 0)]
			UNKNOWN = 0,
			[global::ProtoBuf.ProtoEnum(Name = @"NONE", Value = 1)]
			NONE = 1,
			[global::ProtoBuf.ProtoEnum(Name = @"ON_DATE", Value = 2)]
			ON_DATE = 2,
			[global::ProtoBuf.ProtoEnum(Name = @"ON_DATE_TIME", Value = 3)]
			ON_DATE_TIME = 3,
			[global::ProtoBuf.ProtoEnum(Name = @"ON_CHILD", Value = 4)]
			ON_CHILD = 4,
			[global::ProtoBuf.ProtoEnum(Name = @"ON_TASK_REF", Value = 5)]
			ON_TASK_REF = 5
		}

		/// <summary>
		/// NOT_STARTED is 0 and is the CurrentStatus default, so only the other four statuses are
		/// written, up to COMPLETED at 4.
		/// </summary>
		[global::ProtoBuf.ProtoContract(Name = @"StatusType")]
		public enum StatusType
		{

			[global::ProtoBuf.ProtoEnum(Name = @"NOT_STARTED", Value = 0)]
			NOT_STARTED = 0,
			[global::ProtoBuf.ProtoEnum(Name = @"IN_PROGRESS", Value = 1)]
			IN_PROGRESS = 1,
			[global::ProtoBuf.ProtoEnum(Name = @"WAITING", Value = 2)]
			WAITING = 2,
			[global::ProtoBuf.ProtoEnum(Name = @"DEFERRED", Value = 3)]
			DEFERRED = 3,
			[global::ProtoBuf.ProtoEnum(Name = @"COMPLETED", Value = 4)]
			COMPLETED = 4
		}

	}
}
