namespace Pribedex.Applications.Vueminder.Data
{
   using System.ComponentModel;
   using ProtoBuf;

   using global::System;

   /// <summary>
   /// Types of transactions that may be performed on a Vueminder database
   /// </summary>
   [ProtoContract]
   public enum TransactionType
   {
      /// <summary>
      /// The EventCalendar was created.
      /// </summary>
      [ProtoEnum]
      EventCalendarCreated,

      /// <summary>
      /// The EventCalendar was modified.
      /// </summary>
      [ProtoEnum]
      EventCalendarModified,

      /// <summary>
      /// The EventCalendar was deleted.
      /// </summary>
      [ProtoEnum]
      EventCalendarDeleted,

      /// <summary>
      /// The TaskCalendar was created.
      /// </summary>
      [ProtoEnum]
      TaskCalendarCreated,

      /// <summary>
      /// The TaskCalendar was modified.
      /// </summary>
      [ProtoEnum]
      TaskCalendarModified,

      /// <summary>
      /// The TaskCalendar was deleted.
      /// </summary>
      [ProtoEnum]
      TaskCalendarDeleted,

      /// <summary>
      /// The NoteCalendar was created.
      /// </summary>
      [ProtoEnum]
      NoteCalendarCreated,

      /// <summary>
      /// The NoteCalendar was modified.
      /// </summary>
      [ProtoEnum]
      NoteCalendarModified,

      /// <summary>
      /// The NoteCalendar was deleted.
      /// </summary>
      [ProtoEnum]
      NoteCalendarDeleted,

      /// <summary>
      /// The Event was created.
      /// </summary>
      [ProtoEnum]
      EventCreated,

      /// <summary>
      /// The Event was modified.
      /// </summary>
      [ProtoEnum]
      EventModified,

      /// <summary>
      /// The Event was deleted.
      /// </summary>
      [ProtoEnum]
      EventDeleted,

      /// <summary>
      /// The Task was created.
      /// </summary>
      [ProtoEnum]
      TaskCreated,

      /// <summary>
      /// The Task was modified.
      /// </summary>
      [ProtoEnum]
      TaskModified,

      /// <summary>
      /// The Task was deleted.
      /// </summary>
      [ProtoEnum]
      TaskDeleted,

      /// <summary>
      /// The Note was created.
      /// </summary>
      [ProtoEnum]
      NoteCreated,

      /// <summary>
      /// The Note was modified.
      /// </summary>
      [ProtoEnum]
      NoteModified,

      /// <summary>
      /// The Note was deleted.
      /// </summary>
      [ProtoEnum]
      NoteDeleted,

      /// <summary>
      /// The Contact was created.
      /// </summary>
      [ProtoEnum]
      ContactCreated,

      /// <summary>
      /// The Contact was modified.
      /// </summary>
      [ProtoEnum]
      ContactModified,

      /// <summary>
      /// The Contact was deleted.
      /// </summary>
      [ProtoEnum]
      ContactDeleted,

      /// <summary>
      /// The CustomField was created.
      /// </summary>
      [ProtoEnum]
      CustomFieldCreated,

      /// <summary>
      /// The CustomField was modified.
      /// </summary>
      [ProtoEnum]
      CustomFieldModified,

      /// <summary>
      /// The CustomField was deleted.
      /// </summary>
      [ProtoEnum]
      CustomFieldDeleted,

      /// <summary>
      /// The Category was created.
      /// </summary>
      [ProtoEnum]
      CategoryCreated,

      /// <summary>
      /// The Category was modified.
      /// </summary>
      [ProtoEnum]
      CategoryModified,

      /// <summary>
      /// The Category was deleted.
      /// </summary>
      [ProtoEnum]
      CategoryDeleted,

      /// <summary>
      /// The Location was created.
      /// </summary>
      [ProtoEnum]
      LocationCreated,

      /// <summary>
      /// The Location was modified.
      /// </summary>
      [ProtoEnum]
      LocationModified,

      /// <summary>
      /// The Location was deleted.
      /// </summary>
      [ProtoEnum]
      LocationDeleted,

      /// <summary>
      /// The Priority was created.
      /// </summary>
      [ProtoEnum]
      PriorityCreated,

      /// <summary>
      /// The Priority was modified.
      /// </summary>
      [ProtoEnum]
      PriorityModified,

      /// <summary>
      /// The Priority was deleted.
      /// </summary>
      [ProtoEnum]
      PriorityDeleted
   }

   /// <summary>
   /// Specifies the types of repeat settings there are.
   /// </summary>
   [ProtoContract]
   public enum RepeatCountEnum
   {
      /// <summary>
      /// No repeats
      /// </summary>
      [ProtoEnum]
      REPEAT_NONE,

      /// <summary>
      /// Repeat up to two times.
      /// </summary>
      [ProtoEnum]
      REPEAT_TWO,

      /// <summary>
      /// Repeat up to three times.
      /// </summary>
      [ProtoEnum]
      REPEAT_THREE,

      /// <summary>
      /// Repeat up to four times.
      /// </summary>
      [ProtoEnum]
      REPEAT_FOUR,

      /// <summary>
      /// Repeat up to five times.
      /// </summary>
      [ProtoEnum]
      REPEAT_FIVE,

      /// <summary>
      /// Repeat forever.
      /// </summary>
      [ProtoEnum]
      REPEAT_LOOP
   }

   /// <summary>
   /// How text is aligned. LEFT = 0, CENTER = 1 and RIGHT = 2 come from declaration order and are
   /// what protobuf-net stores. LEFT, as 0, is also the default. Reordering these members changes
   /// the alignment of saved data.
   /// </summary>
   [ProtoContract]
   public enum TextAlignment
   {
      /// <summary>
      /// Align the text to the left.
      /// </summary>
      [ProtoEnum]
      LEFT,

      /// <summary>
      /// Center the text.
      /// </summary>
      [ProtoEnum]
      CENTER,

      /// <summary>
      /// Align the text to the right.
      /// </summary>
      [ProtoEnum]
      RIGHT
   };

   /// <summary>
   /// The kinds of value a user-defined field can hold. None of the members has an explicit number,
   /// so each one takes its position in this list, from TEXT = 0 to VALUE_LIST = 11. protobuf-net
   /// stores that number, so moving, removing or inserting a member changes how saved fields are
   /// read back. A field saved as DATE (6) would load as whatever member then sits sixth.
   /// </summary>
   [ProtoContract]
   public enum CustomFieldTypeEnum
   {
      /// <summary>
      /// TEXT is 0, the value a new enum field holds and the value protobuf-net assumes when a
      /// stored field leaves this out. Putting another member first would change that default.
      /// </summary>
      [ProtoEnum]
      TEXT,
      [ProtoEnum]
      NUMBER,
      /// <summary>
      /// INTEGER sits between NUMBER and PERCENT, so it is 2. Its place in the list is its stored
      /// value, not a sign of how it relates to NUMBER.
      /// </summary>
      [ProtoEnum]
      INTEGER,
      [ProtoEnum]
      PERCENT,
      [ProtoEnum]
      CURRENCY,
      [ProtoEnum]
      YES_NO,
      [ProtoEnum]
      DATE,
      /// <summary>
      /// DATE_TIME is 7, right after DATE (6). The two are separate stored values, so one cannot
      /// stand in for the other when files are read.
      /// </summary>
      [ProtoEnum]
      DATE_TIME,
      [ProtoEnum]
      DURATION,
      [ProtoEnum]
      TIME_OF_DAY,
      [ProtoEnum]
      URL_LINK,
      /// <summary>
      /// VALUE_LIST is last, at 11. New kinds of field can go after it without changing the numbers
      /// already in saved files.
      /// </summary>
      [ProtoEnum]
      VALUE_LIST
   }
}
