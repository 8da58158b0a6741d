using System;

namespace Pribedex.PrintableCal.UI
{
    /// <summary>
    /// The date picked in the date picker, passed on to the add-in that inserts it.
    /// </summary>
    public class SelectedDateArgs : EventArgs
    {
        public SelectedDateArgs(DateTime date)
        {
            SelectedDate = date;
        }

        public DateTime SelectedDate { get; private set; }
    }
}
