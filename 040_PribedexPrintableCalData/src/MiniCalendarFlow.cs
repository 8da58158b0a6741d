/*
 * Protobuf-serialized choice of whether mini calendars are laid out across then down, or down then
 * across; it has no zero member.
 */
using ProtoBuf;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Data
{
    [ProtoContract(Name = "MiniCalendarFlow")]
    public enum MiniCalendarFlow
    {
        [ProtoEnum(Name = "AcrossThenDown", Value = 1)]
        AcrossThenDown = 1,

        [ProtoEnum(Name = "DownThenAcross", Value = 2)]
        DownThenAcross = 2
    }
}
