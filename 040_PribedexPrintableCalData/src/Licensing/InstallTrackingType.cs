/*
 * Plain enum of install tracking modes; None, with value 0, is the default.
 */
namespace Pribedex.PrintableCal.Data.Licensing
{
    public enum InstallTrackingType
    {
        None,
        Affiliate,
        AdSense
    }
}
