using Pribedex.PrintableCal.Data.Utilities;

namespace Pribedex.PrintableCal.UI.Utilities
{
    public static class RenewHelper
    {
        public const string RenewalPage = "http://www.calendarstore.example/upgrade/renew.html";

        /// <summary>
        /// Opens the store's page where a licence for an older version is renewed.
        /// </summary>
        public static void ShowRenewalPage()
        {
            WebUtils.OpenWebPage(RenewalPage);
        }
    }
}
