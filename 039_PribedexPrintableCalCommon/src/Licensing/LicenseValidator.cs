using System;
using System.Collections.Generic;

namespace Pribedex.PrintableCal.Common.Licensing
{
    public class LicenseValidator
    {
        #region Fields

        private static LicenseValidator _instance;
        private readonly Dictionary<LicenseType, List<FeatureType>> _licenseFeatures = new Dictionary<LicenseType, List<FeatureType>>();
        private bool _isTrial;
        private LicenseType _licenseType;

        private LicenseValidator()
        {
            // Lite gets an empty list so that lookups succeed and report no features.
            _licenseFeatures.Add(LicenseType.Lite, new List<FeatureType>());

            _licenseFeatures.Add(LicenseType.Basic, new List<FeatureType>
            {
                FeatureType.DataSource1
            });

            _licenseFeatures.Add(LicenseType.Standard, new List<FeatureType>
            {
                FeatureType.CreateTemplates,
                FeatureType.DataSource3,
                FeatureType.ExportTemplates,
                FeatureType.ImportTemplates
            });

            _licenseFeatures.Add(LicenseType.Premium, new List<FeatureType>
            {
                FeatureType.CreateTemplates,
                FeatureType.DataSource3,
                FeatureType.DataSource6,
                FeatureType.ExportTemplates,
                FeatureType.ImportTemplates
            });

            _licenseFeatures.Add(LicenseType.Ultimate, new List<FeatureType>
            {
                FeatureType.CreateTemplates,
                FeatureType.DataSource3,
                FeatureType.DataSource6,
                FeatureType.DataSourceUnlimited,
                FeatureType.ExportTemplates,
                FeatureType.ImportTemplates
            });
        }

        #endregion

        #region Events

        public event EventHandler IsTrialChanged;

        public event EventHandler LicenseTypeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Created on first access, so the tier starts at the enum's default until set.
        /// </summary>
        public static LicenseValidator Instance { get { return _instance ?? (_instance = new LicenseValidator()); } }

        public bool IsTrial
        {
            get { return _isTrial; }
            set
            {
                if (_isTrial != value)
                {
                    _isTrial = value;
                    // Raised before the tier is switched, so handlers of this event still see the
                    // previous tier. Ending a trial leaves the tier at Ultimate.
                    IsTrialChanged?.Invoke(this, null);

                    if (_isTrial)
                    {
                        LicenseType = LicenseType.Ultimate;
                    }
                }
            }
        }

        public LicenseType LicenseType
        {
            get { return _licenseType; }
            set
            {
                if (_licenseType != value)
                {
                    _licenseType = value;
                    // Handlers receive null rather than EventArgs.Empty.
                    LicenseTypeChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Ultimate returns int.MaxValue to mean unlimited. Lite, and any tier not listed here,
        /// allows 0 sources.
        /// </summary>
        public int MaxDataSources
        {
            get
            {
                int dataSources = 0;
                switch (LicenseType)
                {
                    case LicenseType.Basic:
                        dataSources = 1;
                        break;
                    case LicenseType.Standard:
                        dataSources = 3;
                        break;
                    case LicenseType.Premium:
                        dataSources = 6;
                        break;
                    case LicenseType.Ultimate:
                        dataSources = int.MaxValue;
                        break;
                }
                return dataSources;
            }
        }

        public DateTime TrialExpirationDate { get; set; }

        #endregion

        #region Methods

        public bool IsFeatureAvailable(FeatureType type)
        {
            // Throws KeyNotFoundException for any tier not added in the constructor. Each list is
            // complete in itself, so DataSource1 is reported only for Basic.
            return _licenseFeatures[LicenseType].Contains(type);
        }

        #endregion
    }
}
