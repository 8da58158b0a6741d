/*
 * Stores snooze state as a protobuf-net message: a long time value, an interval count and the unit
 * that count is measured in. The nested SnoozeIntervalUnits enum fixes the wire number of each
 * unit. Unknown fields are kept through the extension object.
 */
using System;
using System.ComponentModel;
using ProtoBuf;


namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name=@"SnoozeInfoData")]
    public class SnoozeInfoData : IExtensible
    {
        public SnoozeInfoData() {}
        
        private long _TimeSnoozedTicks;
        [ProtoMember(1, IsRequired = false, Name=@"TimeSnoozedTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long TimeSnoozedTicks
        {
            get { return _TimeSnoozedTicks; }
            set { _TimeSnoozedTicks = value; }
        }

        /// <summary>
        /// The count is stored apart from its unit. A count of 15 with units HOURS becomes two
        /// fields: 15 under tag 2 and 1 under tag 3.
        /// </summary>
        private int _SnoozeInterval;
        [ProtoMember(2, IsRequired = false, Name=@"SnoozeInterval", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int SnoozeInterval
        {
            get { return _SnoozeInterval; }
            set { _SnoozeInterval = value; }
        }
        
        /// <summary>
        /// MINUTES is 0 and is also the DefaultValue, so a MINUTES unit writes nothing and reads
        /// back from the initializer.
        /// </summary>
        private SnoozeIntervalUnits _SnoozeUnits = SnoozeIntervalUnits.MINUTES;
        [ProtoMember(3, IsRequired = false, Name=@"SnoozeUnits", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(SnoozeIntervalUnits.MINUTES)]
        public SnoozeIntervalUnits SnoozeUnits
        {
            get { return _SnoozeUnits; }
            set { _SnoozeUnits = value; }
        }

        /// <summary>
        /// Each ProtoEnum Value is the number written to the wire, so renumbering a member would
        /// remap stored snoozes to another unit. Values 4 to 7 are separate members from 0 to 3,
        /// not flags.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"SnoozeIntervalUnits")]
        public enum SnoozeIntervalUnits
        {
            
            [global::ProtoBuf.ProtoEnum(Name=@"MINUTES", Value=0)]
            MINUTES = 0,
            
            [global::ProtoBuf.ProtoEnum(Name=@"HOURS", Value=1)]
            HOURS = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"DAYS", Value=2)]
            DAYS = 2,
            
            [global::ProtoBuf.ProtoEnum(Name=@"MONTHS", Value=3)]
            MONTHS = 3,
            
            [global::ProtoBuf.ProtoEnum(Name=@"MINUTESBEFORE", Value=4)]
            MINUTESBEFORE = 4,
            
            [global::ProtoBuf.ProtoEnum(Name=@"HOURSBEFORE", Value=5)]
            HOURSBEFORE = 5,
            
            [global::ProtoBuf.ProtoEnum(Name=@"DAYSBEFORE", Value=6)]
            DAYSBEFORE = 6,
            
            [global::ProtoBuf.ProtoEnum(Name=@"MONTHSBEFORE", Value=7)]
            MONTHSBEFORE = 7
        }
  
        IExtension objIExtension;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref objIExtension, createIfMissing); }
    }
}
