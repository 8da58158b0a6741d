using System.Threading;
using System.Windows.Forms;

namespace Pribedex.PrintableCal.UI.Utilities
{
    public static class ThreadUtils
    {
        private static SynchronizationContext s_syncContext;

        /// <summary>
        /// The UI thread's context, taken from the thread that first asks for it (the UI thread,
        /// as the add-in and its forms run there), for work that must get back to that thread.
        /// </summary>
        public static SynchronizationContext SyncContext
        {
            get
            {
                if (s_syncContext == null)
                {
                    s_syncContext = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
                }
                return s_syncContext;
            }
            set { s_syncContext = value; }
        }
    }
}
