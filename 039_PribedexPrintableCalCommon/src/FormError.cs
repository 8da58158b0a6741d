/*
 * Shows an error as a modal ErrorWindow, moving to the dispatcher's thread when one is available.
 */
using System;
using System.Windows.Threading;

namespace Pribedex.PrintableCal.Common
{
    public class FormError
    {
        /// <summary>
        /// Assigned from outside. While it is set and not shutting down, both ShowError overloads
        /// run the dialog on its thread.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }

        public static void ShowError(Exception ex)
        {
            if (Dispatcher != null)
            {
                if (Dispatcher.HasShutdownStarted == false)
                {
                    // Invoke is synchronous, so the calling thread waits until the user closes the
                    // dialog.
                    Dispatcher.Invoke((Action)(() =>
                    {
                        // An exception is shown as its message, a blank line, then its stack
                        // trace.
                        ErrorWindow errForm = new ErrorWindow(ex.Message + "\n\n" + ex.StackTrace);
                        errForm.ShowDialog();
                    }));
                    return;
                }
            }

            //Dispatcher could be null or shutting down, trying on current thread
            ErrorWindow errForm2 = new ErrorWindow(ex.Message + "\n\n" + ex.StackTrace);
            errForm2.ShowDialog();
        }

        public static void ShowError(string errors)
        {
            if (Dispatcher != null)
            {
                if (Dispatcher.HasShutdownStarted == false)
                {
                    Dispatcher.Invoke((Action)(() =>
                    {
                        ErrorWindow errForm = new ErrorWindow(errors);
                        errForm.ShowDialog();
                    }));
                    return;
                }
            }

            //Dispatcher could be null or shutting down, trying on current thread
            ErrorWindow errForm2 = new ErrorWindow(errors);
            errForm2.ShowDialog();
        }
    }
}
