namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// One entry of the mailbox's master category list.
    /// </summary>
    public class Category
    {
        public string Name { get; set; }

        public CategoryColor Color { get; set; }
    }
}
