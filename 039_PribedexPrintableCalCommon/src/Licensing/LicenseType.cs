using System.ComponentModel;


namespace Pribedex.PrintableCal.Common.Licensing
{
    /// <summary>
    /// The license type (or version).
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// The lite license type.
        /// </summary>
        [Description("PrintableCal Lite")]
        Lite = 0,

        /// <summary>
        /// The basic license type.
        /// </summary>
        [Description("PrintableCal Basic")]
        Basic = 1,

        /// <summary>
        /// The standard license type.
        /// </summary>
        [Description("PrintableCal Standard")]
        Standard = 2,

        /// <summary>
        /// The premium license type.
        /// </summary>
        [Description("PrintableCal Premium")]
        Premium = 3,

        /// <summary>
        /// The ultimate license type.
        /// </summary>
        [Description("PrintableCal Ultimate")]
        Ultimate = 4
    }
}
