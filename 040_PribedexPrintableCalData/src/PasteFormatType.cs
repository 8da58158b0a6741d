/*
 * Protobuf-serialized set of clipboard formats for pasting: Excel, RTF, picture or HTML, numbered
 * from 1 with no zero member.
 */
using ProtoBuf;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Data
{
    [ProtoContract(Name = "PasteFormatType")]
    public enum PasteFormatType
    {
        [ProtoEnum(Name = "Excel", Value = 1)]
        Excel = 1,

        [ProtoEnum(Name = "Rtf", Value = 2)]
        Rtf = 2,

        [ProtoEnum(Name = "Picture", Value = 3)]
        Picture = 3,

        [ProtoEnum(Name = "Html", Value = 4)]
        Html = 4
    }
}
