/*
 * Carries a trial lookup result: the trial's expiration moment and its subscription code.
 */
using System;

namespace Pribedex.PrintableCal.Data.Licensing
{
    public class TrialActivation
    {
        public DateTime Expiration_Date { get; set; }
        public string Subscription_Code { get; set; }
    }
}
