namespace Pribedex.PrintableCal.Common.Validation
{
    /// <summary>
    /// Relative positions for checking how layout items sit beside each other.
    /// </summary>
    public enum Direction
    {
        Above,
        Below,
        Left,
        Right,
        SameRow,
        SameColumn
    }
}
