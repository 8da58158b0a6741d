namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// A category's preset colour, numbered as the mailbox's category list stores it (0 = Red);
    /// a category without a colour stores -1.
    /// </summary>
    public enum CategoryColor
    {
        Red,
        Orange,
        Peach,
        Yellow,
        Green,
        Teal,
        Olive,
        Blue,
        Purple,
        Maroon,
        Steel,
        DarkSteel,
        Gray,
        DarkGray,
        Black,
        DarkRed,
        DarkOrange,
        DarkPeach,
        DarkYellow,
        DarkGreen,
        DarkTeal,
        DarkOlive,
        DarkBlue,
        DarkPurple,
        DarkMaroon
    }
}
