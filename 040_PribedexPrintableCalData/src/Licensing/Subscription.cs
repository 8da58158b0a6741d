/*
 * Models a subscription as returned by the licensing service and converts it to and from a compact
 * cache record. Nullable dates and quantity are stored in the cache as plain numbers, dates as
 * ticks, and FromCache treats non-positive numbers as absent. ToCache also stamps a cache
 * expiration twelve hours ahead of now.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Pribedex.PrintableCal.Data.Utilities;

namespace Pribedex.PrintableCal.Data.Licensing
{
    public class Subscription
    {
        public string Billing_URL { get; set; }

        public DateTime? Cancellation_Effectivity { get; set; }

        public string Cancellation_URL { get; set; }

        public string Customer_Name { get; set; }

        public string Email_Address { get; set; }

        public int? License_Quantity { get; set; }

        public bool? Marketing_Consent { get; set; }

        public DateTime? Next_Bill_Date { get; set; }

        public DateTime? Next_Retry_Date { get; set; }

        public string Status { get; set; }

        public string Subscription_Code { get; set; }

        public long Subscription_ID { get; set; }

        public long Subscription_Plan_ID { get; set; }

        /// <summary>
        /// Only positive ticks and quantities are copied, so zero leaves the nullable field null.
        /// Rebuilt dates come from raw ticks and have DateTimeKind.Unspecified, which ToLocalTime
        /// treats as UTC.
        /// </summary>
        public static Subscription FromCache(CachedSubscriptionData cache)
        {
            var subscription = new
                Subscription()
                {
                    Billing_URL = cache.BillingUrl,
                    Cancellation_URL = cache.CancellationUrl,
                    Customer_Name = cache.CustomerName,
                    Email_Address = cache.EmailAddress,
                    Marketing_Consent = cache.MarketingConsent,
                    Status = cache.Status,
                    Subscription_Code = cache.SubscriptionCode,
                    Subscription_ID = cache.SubscriptionId,
                    Subscription_Plan_ID = cache.SubscriptionPlanId
                };

            if (cache.CancellationEffectivityTicks > 0)
            {
                subscription.Cancellation_Effectivity =
                    new DateTime(cache.CancellationEffectivityTicks);
            }

            if (cache.LicenseQuantity > 0)
            {
                subscription.License_Quantity = cache.LicenseQuantity;
            }

            if (cache.NextBillDateTicks > 0)
            {
                subscription.Next_Bill_Date = new DateTime(cache.NextBillDateTicks);
            }

            if (cache.NextRetryDate > 0)
            {
                subscription.Next_Retry_Date = new DateTime(cache.NextRetryDate);
            }

            return subscription;
        }

        public CachedSubscriptionData ToCache()
        {
            var subscriptionCache = new CachedSubscriptionData();

            // The expiration is local time, DateTime.Now plus twelve hours, stored as ticks.
            subscriptionCache.CacheExpirationTicks = DateTime.Now.AddHours(12).Ticks;
            subscriptionCache.BillingUrl = Billing_URL;
            subscriptionCache.CancellationUrl = Cancellation_URL;
            subscriptionCache.CustomerName = Customer_Name;
            subscriptionCache.EmailAddress = Email_Address;
            // A missing consent is cached as false, so it comes back as false rather than null.
            subscriptionCache.MarketingConsent = Marketing_Consent.GetValueOrDefault();
            subscriptionCache.Status = Status;
            subscriptionCache.SubscriptionCode = Subscription_Code;
            subscriptionCache.SubscriptionId = Subscription_ID;
            subscriptionCache.SubscriptionPlanId = Subscription_Plan_ID;

            // Ticks drop the DateTimeKind, so only the instant's tick count survives the round
            // trip.
            if (Cancellation_Effectivity.HasValue)
            {
                subscriptionCache.CancellationEffectivityTicks =
                    Cancellation_Effectivity.Value.Ticks;
            }

            if (License_Quantity.HasValue)
            {
                subscriptionCache.LicenseQuantity = License_Quantity.Value;
            }
            else
            {
                // A missing quantity is cached as 1, so FromCache restores 1 rather than null.
                subscriptionCache.LicenseQuantity = 1;
            }

            if (Next_Bill_Date.HasValue)
            {
                subscriptionCache.NextBillDateTicks =
                    Next_Bill_Date.Value.Ticks;
            }

            if (Next_Retry_Date.HasValue)
            {
                subscriptionCache.NextRetryDate =
                    Next_Retry_Date.Value.Ticks;
            }

            return subscriptionCache;
        }
    }
}
