// Stand-in for the embedded store's order (Pribedex.PrintableCal.FsprgEmbeddedStore.Model): the
// billing store can't be had here, so an order exists only when a test makes one.
namespace Pribedex.PrintableCal.FsprgEmbeddedStore.Model
{
    public class Order
    {
        public string Reference { get; set; }

        public string LicenseKey { get; set; }
    }
}
