/*
 * Groups licensing constants: numeric product ids for each subscription tier and billing period,
 * and the status strings a subscription can have.
 */
namespace Pribedex.PrintableCal.Data.Licensing
{
    public static class ProductIds
    {
        /// <summary>
        /// Lite uses 0, while each paid tier has separate monthly and yearly ids.
        /// </summary>
        public const int Lite = 0;

        public const int BasicMonthly = 594768;
        public const int BasicYearly = 594769;

        public const int StandardMonthly = 544087;
        public const int StandardYearly = 548817;

        public const int PremiumMonthly = 544088;
        public const int PremiumYearly = 548818;

        public const int UltimateMonthly = 544090;
        public const int UltimateYearly = 548819;
    }

    public static class SubscriptionStatusTypes
    {
        public const string Active = "active";
        public const string Deleted = "deleted";
        public const string PastDue = "past_due";
        public const string Paused = "paused";
        /// <summary>
        /// The stored text "trialing" differs from the member name, so compare against this
        /// constant, not the name.
        /// </summary>
        public const string Trial = "trialing";
    }
}
