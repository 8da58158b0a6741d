namespace Pribedex.PrintableCal.Common.Validation
{
    /// <summary>
    /// Relative positions for checking how layout items sit beside each other. A rule names a
    /// cell and a direction: the other cells must lie in that direction as seen from the named
    /// cell (Below: on a lower row). A cell level with it on that axis also passes, so cells
    /// laid out on one row pass Below and Above alike.
    /// </summary>
    public enum Direction
    {
        Above,
        Below,
        Left,
        Right,
        SameRow,
        SameColumn,
        DownAndToTheRight
    }
}
