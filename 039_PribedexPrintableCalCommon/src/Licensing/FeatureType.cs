namespace Pribedex.PrintableCal.Common.Licensing
{
    /// <summary>
    /// The features whose availability depends on the license type (see LicenseValidator).
    /// </summary>
    public enum FeatureType
    {
        DataSource1,
        DataSource3,
        DataSource6,
        DataSourceUnlimited,
        CreateTemplates,
        ExportTemplates,
        ImportTemplates,
        CalendarExchangeSource,
        CalendarOutlookSource
    }
}
