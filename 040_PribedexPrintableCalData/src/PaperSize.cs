/*
 * Protobuf-serialized list of paper and envelope sizes, with each member's ProtoEnum name and
 * value matching its C# name and number.
 */
using ProtoBuf;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Data
{
    [ProtoContract(Name = "PaperSize")]
    public enum PaperSize
    {
        /// <summary>
        /// Numbering starts at 1, so default(PaperSize) is 0, which is not a named member; code
        /// that reads the value should not assume Default.
        /// </summary>
        [ProtoEnum(Name = "Default", Value = 1)]
        Default = 1,

        /// <summary>
        /// Values are what get serialized, so renumbering a member would make previously stored
        /// settings read back as a different size.
        /// </summary>
        [ProtoEnum(Name = "A3", Value = 2)]
        A3 = 2,

        [ProtoEnum(Name = "A4", Value = 3)]
        A4 = 3,

        [ProtoEnum(Name = "A5", Value = 4)]
        A5 = 4,

        [ProtoEnum(Name = "B4", Value = 5)]
        B4 = 5,

        [ProtoEnum(Name = "B5", Value = 6)]
        B5 = 6,

        [ProtoEnum(Name = "C4_Envelope", Value = 7)]
        C4_Envelope = 7,

        [ProtoEnum(Name = "C5_Envelope", Value = 8)]
        C5_Envelope = 8,

        [ProtoEnum(Name = "C6_Envelope", Value = 9)]
        C6_Envelope = 9,

        [ProtoEnum(Name = "DL_Envelope", Value = 10)]
        DL_Envelope = 10,

        [ProtoEnum(Name = "No9_Envelope", Value = 11)]
        No9_Envelope = 11,

        [ProtoEnum(Name = "No10_Envelope", Value = 12)]
        No10_Envelope = 12,

        [ProtoEnum(Name = "MonarchEnvelope", Value = 13)]
        MonarchEnvelope = 13,

        [ProtoEnum(Name = "Letter", Value = 14)]
        Letter = 14,

        [ProtoEnum(Name = "Ledger", Value = 15)]
        Ledger = 15,

        [ProtoEnum(Name = "Legal", Value = 16)]
        Legal = 16,

        [ProtoEnum(Name = "Statement", Value = 17)]
        Statement = 17,

        [ProtoEnum(Name = "Executive", Value = 18)]
        Executive = 18,

        [ProtoEnum(Name = "Folio", Value = 19)]
        Folio = 19
    }
}
