/*
 * Describes a meeting request as a protobuf-net message. Attendees appear both as plain name lists
 * and as MeetingAttendee records, each split into required and optional, alongside distribution
 * lists, contact groups, organizer details, a reply-to string and a sequence number.
 * MeetingAttendee is a nested message carrying a name, an email, a response and its own sequence.
 * Both classes keep unrecognised fields through their extension objects. The code does not derive
 * the name lists from the attendee records or the reverse; each is stored as written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name=@"MeetingRequestData")]
    public class MeetingRequestData : IExtensible
    {
        public MeetingRequestData() {}
        
        /// <summary>
        /// Repeated string fields under tags 1 to 6. These readonly, getter-only lists are filled
        /// in place on read and write nothing when empty.
        /// </summary>
        private readonly List<string> _RequiredAttendeeNames = new List<string>();
        [ProtoMember(1, Name=@"RequiredAttendeeNames", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> RequiredAttendeeNames
        {
            get { return _RequiredAttendeeNames; }
        }
  
        private readonly List<string> _RequiredDistributionLists = new List<string>();
        [ProtoMember(2, Name=@"RequiredDistributionLists", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> RequiredDistributionLists
        {
            get { return _RequiredDistributionLists; }
        }

        private readonly List<string> _RequiredContactGroups = new List<string>();
        [ProtoMember(3, Name = @"RequiredContactGroups", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> RequiredContactGroups
        {
            get { return _RequiredContactGroups; }
        }
        
        private readonly List<string> _OptionalAttendeeNames = new List<string>();
        [ProtoMember(4, Name = @"OptionalAttendeeNames", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> OptionalAttendeeNames
        {
            get { return _OptionalAttendeeNames; }
        }
        
        private readonly List<string> _OptionalDistributionLists = new List<string>();
        [ProtoMember(5, Name = @"OptionalDistributionLists", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> OptionalDistributionLists
        {
            get { return _OptionalDistributionLists; }
        }

        private readonly List<string> _OptionalContactGroups = new List<string>();
        [ProtoMember(6, Name = @"OptionalContactGroups", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> OptionalContactGroups
        {
            get { return _OptionalContactGroups; }
        }



        /// <summary>
        /// String members default through both the initializer and DefaultValue, so an unset string
        /// is not written and reads back as the initializer. The two must stay equal.
        /// </summary>
        private string _OrganizerName = "";
        [ProtoMember(7, IsRequired = false, Name=@"OrganizerName", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string OrganizerName
        {
            get { return _OrganizerName; }
            set { _OrganizerName = value; }
        }

        private string _OrganizerEmail = "";
        [ProtoMember(8, IsRequired = false, Name=@"OrganizerEmail", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string OrganizerEmail
        {
            get { return _OrganizerEmail; }
            set { _OrganizerEmail = value; }
        }

        /// <summary>
        /// TwosComplement writes a plain varint: 3 takes one byte, while a negative number takes
        /// ten. The value 0 equals the DefaultValue and is not written.
        /// </summary>
        private int _SequenceNumber;
        [ProtoMember(9, IsRequired = false, Name=@"SequenceNumber", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { _SequenceNumber = value; }
        }

        /// <summary>
        /// Tags 10 and 11 hold full attendee messages, with each list entry written as its own
        /// nested MeetingAttendee.
        /// </summary>
        private readonly List<MeetingAttendee> _RequiredAttendees = new List<MeetingAttendee>();
        [ProtoMember(10, Name=@"RequiredAttendees", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<MeetingAttendee> RequiredAttendees
        {
            get { return _RequiredAttendees; }
        }

        private readonly List<MeetingAttendee> _OptionalAttendees = new List<MeetingAttendee>();
        [ProtoMember(11, Name=@"OptionalAttendees", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<MeetingAttendee> OptionalAttendees
        {
            get { return _OptionalAttendees; }
        }

        /// <summary>
        /// Tag 12 follows the attendee lists. A new member needs an unused tag so that older data
        /// still maps onto the right fields.
        /// </summary>
        private string _ReplyTo = "";
        [ProtoMember(12, IsRequired = false, Name=@"ReplyTo", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ReplyTo
        {
            get { return _ReplyTo; }
            set { _ReplyTo = value; }
        }

        /// <summary>
        /// Holds fields read from the wire that match no member, and protobuf-net writes them back
        /// out. The object is created only when createIfMissing is true.
        /// </summary>
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }

    [Serializable, ProtoContract(Name = @"MeetingAttendee")]
    public class MeetingAttendee : IExtensible
    {
        public MeetingAttendee() { }
        /// <summary>
        /// Name and EmailAddress are independent strings; nothing here checks the address format.
        /// </summary>
        private string _Name = "";
        [ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _EmailAddress = "";
        [ProtoMember(2, IsRequired = false, Name=@"EmailAddress", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = value; }
        }

        /// <summary>
        /// Response is free text; the code puts no fixed set of values on it.
        /// </summary>
        private string _Response = "";
        [ProtoMember(3, IsRequired = false, Name=@"Response", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Response
        {
            get { return _Response; }
            set { _Response = value; }
        }

        /// <summary>
        /// Sequence defaults to 0, which is then not written; any other value, such as 2, is stored
        /// as a varint under tag 4.
        /// </summary>
        private int _Sequence;
        [ProtoMember(4, IsRequired = false, Name=@"Sequence", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
}
