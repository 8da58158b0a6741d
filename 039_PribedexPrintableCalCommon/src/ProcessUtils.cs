/*
 * Opens a URL for the user in a web browser.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace Pribedex.PrintableCal.Common
{
    public static class ProcessUtils
    {
        /// <summary>
        /// Hands the URL to the shell's default handler first. Only when Process.Start throws does
        /// it fall back to four browser executables, tried by name in a fixed order. Every failure
        /// is swallowed, and only after the last one does a Windows Forms message box tell the
        /// user. The using blocks dispose each Process handle at once without waiting for the
        /// browser, and using accepts a null return from Process.Start.
        /// </summary>
        public static void OpenWebPage(string url)
        {
            try
            {
                using (Process.Start(url))
                {
                }
            }
            catch
            {
                try
                {
                    using (Process.Start("iexplore.exe", url))
                    {
                    }
                }
                catch
                {
                    try
                    {
                        using (Process.Start("firefox.exe", url))
                        {
                        }
                    }
                    catch
                    {
                        try
                        {
                            using (Process.Start("chrome.exe", url))
                            {
                            }
                        }
                        catch
                        {
                            try
                            {
                                using (Process.Start("safari.exe", url))
                                {
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Unable to open web page. Please ensure you have a default web browser configured.", "Unable to Open Web Page");
                            }
                        }
                    }
                }
            }
        }
    }
}
