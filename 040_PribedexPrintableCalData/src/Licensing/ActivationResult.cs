using System.Collections.Generic;

namespace Pribedex.PrintableCal.Data.Licensing
{
    /// <summary>
    /// The licence server's answer to an activation, and the content of a licence file.
    /// </summary>
    public class ActivationResult
    {
        public List<Activation> Activations { get; set; } = new List<Activation>();

        public ErrorCode Error { get; set; }

        public Subscription Subscription { get; set; }
    }

    public enum ErrorCode
    {
        None
    }
}
