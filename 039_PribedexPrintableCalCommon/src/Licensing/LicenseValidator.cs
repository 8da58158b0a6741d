using System;
using System.Collections.Generic;

namespace Pribedex.PrintableCal.Common.Licensing
{
    public delegate bool ActivationRequest(string activationKey, string computerId, out string result);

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
                FeatureType.ImportTemplates,
                FeatureType.CalendarExchangeSource,
                FeatureType.CalendarOutlookSource
            });
        }

        #endregion

        #region Events

        public event EventHandler IsTrialChanged;

        public event EventHandler LicenseTypeChanged;

        /// <summary>
        /// Raised by Initialize when the evaluation period has ended.
        /// </summary>
        public event EventHandler TrialExpired;

        /// <summary>
        /// Raised when the license server has accepted an activation key.
        /// </summary>
        public event EventHandler LicenseActivated;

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

        public bool IsEvaluation { get { return IsTrial; } }

        public bool EvaluationExpired { get { return DateTime.Now >= TrialExpirationDate; } }

        /// <summary>
        /// Whole days left until the evaluation ends: 0 on its last day, below 0 once it has ended.
        /// </summary>
        public int EvaluationRemainingDays { get { return (TrialExpirationDate.Date - DateTime.Today).Days; } }

        /// <summary>
        /// An evaluation still running, or a key the license server accepted for this version.
        /// </summary>
        public bool IsValid { get { return IsEvaluation ? !EvaluationExpired : ActivationKey.Length > 0 && IsVersionValid; } }

        /// <summary>
        /// The major version the activated license is for, 0 when none is activated.
        /// </summary>
        public int LicensedVersion { get; private set; }

        public bool IsVersionValid { get { return VersionInfo.CurrentVersion != null && LicensedVersion >= VersionInfo.CurrentVersion.Major; } }

        /// <summary>
        /// The license type of the activated key; Lite when none is activated.
        /// </summary>
        public LicenseType InstalledLicenseType { get; private set; }

        public bool LicenseIsGOTD { get; set; }

        public string ActivationKey { get; private set; } = "";

        /// <summary>
        /// Identifies this computer to the license server (the name it checks activations against).
        /// </summary>
        public string ComputerId { get { return Environment.MachineName; } }

        /// <summary>
        /// Sends an activation key with a computer id to the license server: true when the server
        /// grants the license (the sender sets IsTrial, LicenseType and TrialExpirationDate from
        /// its answer), otherwise false with the reason. Set by the part that holds the server's
        /// client; while unset, every activation is refused.
        /// </summary>
        public ActivationRequest LicenseServer { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// At the end of an evaluation the license type falls back to the activated one (Lite when
        /// none) and TrialExpired is raised.
        /// </summary>
        public void Initialize()
        {
            if (IsEvaluation && EvaluationExpired)
            {
                LicenseType = InstalledLicenseType;
                TrialExpired?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool Activate(string activationKey, out string result)
        {
            return RequestActivation(activationKey, ComputerId, out result);
        }

        /// <summary>
        /// Activates with the key and computer id read from a license file; the file must be for
        /// this computer, and the key is still checked by the license server.
        /// </summary>
        public bool ActiveOffline(string activationKey, string computerId, out string result)
        {
            if (!string.Equals(computerId, ComputerId, StringComparison.OrdinalIgnoreCase))
            {
                result = "The license file is not intended for use on this computer.";
                return false;
            }
            return RequestActivation(activationKey, computerId, out result);
        }

        /// <summary>
        /// The first license type that has the feature; Ultimate when none lists it.
        /// </summary>
        public static LicenseType GetMinLicenseType(FeatureType feature)
        {
            foreach (LicenseType type in Enum.GetValues(typeof(LicenseType)))
            {
                if (Instance._licenseFeatures[type].Contains(feature))
                {
                    return type;
                }
            }
            return LicenseType.Ultimate;
        }

        /// <summary>
        /// The license type's name, e.g. "PrintableCal Lite", as messages show it.
        /// </summary>
        public override string ToString()
        {
            return LicenseType.GetDescription();
        }

        private bool RequestActivation(string activationKey, string computerId, out string result)
        {
            if (LicenseServer == null)
            {
                result = "The license server can't be reached.";
                return false;
            }
            if (!LicenseServer(activationKey, computerId, out result))
            {
                return false;
            }

            ActivationKey = activationKey;
            InstalledLicenseType = LicenseType;
            LicensedVersion = VersionInfo.CurrentVersion?.Major ?? 0;
            LicenseActivated?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool IsFeatureAvailable(FeatureType type)
        {
            // Throws KeyNotFoundException for any tier not added in the constructor. Each list is
            // complete in itself, so DataSource1 is reported only for Basic.
            return _licenseFeatures[LicenseType].Contains(type);
        }

        #endregion
    }
}
