/*
 * Declares six small enums for the calendar data layer, each marked as a protobuf-net contract so
 * it can be serialized with the rest of the data model. Every member's ProtoEnum Value equals its
 * C# value, so the number written by the serializer is the same integer the code sees.
 */
using ProtoBuf;

namespace Pribedex.PrintableCal.Data
{
    /// <summary>
    /// Values here start at 1, as in every enum in this file except HorizontalAlignment, so
    /// default(ActivateCellType), which is 0, matches no named member.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ActivateCellType")]
    public enum ActivateCellType
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"NextRow", Value=1)]
        NextRow = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"NextColumn", Value=2)]
        NextColumn = 2,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Current", Value=3)]
        Current = 3
    }
  
    [global::ProtoBuf.ProtoContract(Name=@"BorderThicknessType")]
    public enum BorderThicknessType
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"Thin", Value=1)]
        Thin = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Medium", Value=2)]
        Medium = 2,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Thick", Value=3)]
        Thick = 3
    }
  
    [global::ProtoBuf.ProtoContract(Name=@"FilterType")]
    public enum FilterType
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"None", Value=1)]
        None = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Include", Value=2)]
        Include = 2,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Exclude", Value=3)]
        Exclude = 3
    }
  
    /// <summary>
    /// Unlike the other enums, this one starts at 0, so a default or zero value reads as LEFT.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"HorizontalAlignment")]
    public enum HorizontalAlignment
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"LEFT", Value=0)]
        LEFT = 0,
            
        [global::ProtoBuf.ProtoEnum(Name=@"CENTER", Value=1)]
        CENTER = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"RIGHT", Value=2)]
        RIGHT = 2
    }
  
    [global::ProtoBuf.ProtoContract(Name=@"LegendType")]
    public enum LegendType
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"CalendarLegend", Value=1)]
        CalendarLegend = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"CategoryLegend", Value=2)]
        CategoryLegend = 2
    }
  
    /// <summary>
    /// Inches is 1 and Centimeters 2; a zero value is neither unit.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"MarginUnits")]
    public enum MarginUnits
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"Inches", Value=1)]
        Inches = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Centimeters", Value=2)]
        Centimeters = 2
    }
  
}
