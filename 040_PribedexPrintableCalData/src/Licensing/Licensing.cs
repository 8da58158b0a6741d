/*
 * Holds the application's license state in static members and talks to a remote licensing service
 * over HTTP. The subscription code is kept in three places, the settings store, the calendars
 * workbook and a per-user registry value, and the SubscriptionCode property reconciles them and
 * rewrites all three. Activation, trial, subscription lookup and offline license file reading each
 * end by updating the shared LicenseValidator instance and, through UpdateLicenseType, the
 * settings' registered name. Settings and Calendars must be assigned before any member that reads
 * or saves them is used. Requests carry a validation string from GenerateValidation, which
 * encrypts the concatenated arguments with a fixed passphrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data.Utilities;
using Microsoft.Win32;

namespace Pribedex.PrintableCal.Data.Licensing
{
    /// <summary>
    /// Every member is static, so one license state is shared by the whole process.
    /// </summary>
    public static class Licensing
    {
        /// <summary>
        /// Created on first read of Client and reused by the activation, trial, deactivation and
        /// upgrade calls; the other requests go through WebUtils or their own client.
        /// </summary>
        private static HttpClient _client;
        private const string _licensingAzureSite = "https://licensing.example/";
        private const string _passPhrase = "PASSPHRASE_PLACEHOLDER";
        private const string _validation = "VALIDATION_PLACEHOLDER";

        public const int MaxComputersPerLicense = 3;
        /// <summary>
        /// Null until TrackingType first reads the registry; after that the cached value is
        /// returned and later registry changes are not seen.
        /// </summary>
        private static InstallTrackingType? _installTrackingType = null;
        /// <summary>
        /// Cached code; the getter treats null or whitespace as not yet loaded and resolves it
        /// again from the three stores.
        /// </summary>
        private static string _subscriptionCode;
        public static Calendars Calendars { get; set; }

        private static HttpClient Client => _client ?? (_client = new HttpClient());

        public static bool IsAffiliate => TrackingType == InstallTrackingType.Affiliate;

        public static ProgramSettings Settings { get; set; }

        public static string SubscriptionCode
        {
            get
            {
                // Resolution runs only while no code is cached. If the settings, workbook and
                // registry codes all agree, the settings value is cached directly; otherwise the
                // conflict is resolved below and written back to every store through the setter.
                if (string.IsNullOrWhiteSpace(_subscriptionCode))
                {
                    string vs2010code = "";
                    var store = Settings.SubscriptionCode;
                    var workbookCode = Calendars.SubscriptionCode;
                    // The key is opened writable but only read here; if any level is missing the
                    // registry code stays the empty string.
                    var vs2010key =
                        Registry.CurrentUser.OpenSubKey("Software", true)?.OpenSubKey("PribeDex", true)?.OpenSubKey("PrintableCal", true);
                    if (vs2010key != null)
                    {
                        vs2010code = vs2010key.GetValue("Data4", "").ToString();
                    }

                    // Any differing pair sends the codes through trial lookup. Null and empty
                    // string are not equal here, so a null settings code beside a missing registry
                    // value also takes this path.
                    if (store != vs2010code || store != workbookCode || workbookCode != vs2010code)
                    {
                        var codes = new[] { workbookCode, store, vs2010code };
                        // Each non-empty code is looked up as a trial on the server, so up to
                        // three requests run. GetTrialActivation returns null on any failure and
                        // sets the validator's trial state whenever a trial is still running, so
                        // each lookup can change that state.
                        var activations = new[]
                        {
                            !string.IsNullOrEmpty(codes[0]) ? GetTrialActivation(codes[0]) : null,
                            !string.IsNullOrEmpty(codes[1]) ? GetTrialActivation(codes[1]) : null,
                            !string.IsNullOrEmpty(codes[2]) ? GetTrialActivation(codes[2]) : null
                        };
                        // A code with no trial record gets DateTime.MaxValue so it cannot win the
                        // earliest-expiration search; expired trials keep their real date and
                        // remain candidates.
                        var expirations = new[]
                        {
                            activations[0]?.Expiration_Date ?? DateTime.MaxValue,
                            activations[1]?.Expiration_Date ?? DateTime.MaxValue,
                            activations[2]?.Expiration_Date ?? DateTime.MaxValue
                        };

                        // Finds the earliest expiration. The strict comparison keeps the first
                        // index on ties, so the order workbook, settings, registry breaks them.
                        // Example: if only the settings and registry codes have trials and the
                        // registry one expires first, index ends at 2.
                        int index = 0;
                        DateTime expirationDate = DateTime.MaxValue;
                        for (int x = 0; x < 3; x++)
                        {
                            if (expirations[x] < expirationDate)
                            {
                                expirationDate = expirations[x];
                                index = x;
                            }
                        }

                        // No code had a trial, so the first non-empty code in workbook, settings,
                        // registry order is taken. If all are empty nothing is assigned and the
                        // returned value stays empty.
                        if (expirationDate == DateTime.MaxValue)
                        {
                            foreach (var code in codes)
                            {
                                if (!string.IsNullOrEmpty(code))
                                {
                                    // Assigning through the property rather than the field
                                    // upper-cases the code and saves it to the registry, settings
                                    // and workbook, so the stores agree on the next resolution.
                                    SubscriptionCode = code;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The code comes from the server's trial record rather than from the
                            // local store that held it.
                            SubscriptionCode = activations[index].Subscription_Code;
                        }

                        return _subscriptionCode;
                    }
                    
                    _subscriptionCode = store;
                }

                return _subscriptionCode;
            }

            set
            {
                // Writes happen only for a non-blank value that differs from the cache. The
                // comparison is made before upper-casing, so a value differing only in letter case
                // still rewrites every store.
                if (!string.IsNullOrWhiteSpace(value) && _subscriptionCode != value)
                {
                    // Update the code
                    _subscriptionCode = value.ToUpper();

                    // Get registry key in case to overwrite in previous versions
                    RegistryKey regKey = null;
                    // Opens or creates the application's key under HKEY_CURRENT_USER\Software; if
                    // the vendor key exists but the application key does not, the check after this
                    // block creates it. If Software cannot be opened every key stays null and the
                    // registry write is skipped.
                    RegistryKey key = Registry.CurrentUser.OpenSubKey("Software", true);
                    RegistryKey key2 = key?.OpenSubKey("PribeDex", true);
                    if (key2 != null)
                    {
                        regKey = key2.OpenSubKey("PrintableCal", true);
                    }
                    else
                    {
                        key2 = key?.CreateSubKey("PribeDex");
                        regKey = key2?.CreateSubKey("PrintableCal");
                    }

                    if (regKey == null)
                    {
                        regKey = key2?.CreateSubKey("PrintableCal");
                    }

                    // Update registry if it exists
                    regKey?.SetValue("Data4", _subscriptionCode);

                    // Update in memory settings object
                    Settings.SubscriptionCode = _subscriptionCode;
                    // Settings and Calendars are dereferenced without null checks, so both must be
                    // assigned before a code is set.
                    Settings.Save();

                    // Update in memory calendars code
                    Calendars.SubscriptionCode = _subscriptionCode;
                    Calendars.Save();
                }
            }
        }

        public static InstallTrackingType TrackingType
        {
            get
            {
                if (!_installTrackingType.HasValue)
                {
                    // Reads the Source value from the machine-wide key once per process. A missing
                    // key makes GetValue return null, which Convert.ToInt32 turns into 0, the same
                    // as the supplied default, so the enum member with value 0 is used.
                    _installTrackingType =
                        (InstallTrackingType)
                        Convert.ToInt32(
                            Microsoft.Win32.Registry.GetValue(
                                @"HKEY_LOCAL_MACHINE\Software\PribeDex\PrintableCal",
                                "Source",
                                0
                            )
                        );
                }
                return _installTrackingType.Value;
            }
        }

        /// <summary>
        /// Activates a license on this computer. A non-success HTTP status throws with the reason
        /// phrase; a success returns the parsed result even when activation was refused, so callers
        /// must check Error.
        /// </summary>
        public static async Task<ActivationResult> ActivateLicenseAsync(string licenseKey,
                                                                        string computerName,
                                                                        string registeredTo)
        {

            var encodedLicense = HttpUtility.UrlEncode(licenseKey);
            var encodedComputer = HttpUtility.UrlEncode(computerName);
            var encodedRegistered = HttpUtility.UrlEncode(registeredTo.Trim());
            // The query carries the trimmed registered name, while the body encrypts the
            // concatenation of the key, computer name and the name as passed in.
            var releaseModeValidation = new StringContent(
                GenerateValidation(licenseKey, computerName, registeredTo),
                Encoding.UTF8
            );
            var url = _licensingAzureSite +
                 "ActivatePrintableCalLicense?licenseKey=" + encodedLicense +
                 "&computerName=" + encodedComputer + "&registeredTo=" + encodedRegistered;

            var response =
                await Client.PostAsync(url, releaseModeValidation);

            ActivationResult result = null;

            if (response.IsSuccessStatusCode)
            {
                result =
                    JsonConvert.DeserializeObject<ActivationResult>(
                        await response.Content.ReadAsStringAsync()
                    );

                // The server's activation list must contain this computer and name; the server's
                // name is trimmed, and both comparisons ignore case.
                var match =
                    result.Activations.Any(x =>
                        x.ComputerName.Equals(computerName, StringComparison.InvariantCultureIgnoreCase) &&
                        x.RegisteredTo.Trim().Equals(registeredTo, StringComparison.InvariantCultureIgnoreCase)
                    );

                // Local state changes only when the server reports no error and this computer is
                // listed: the key is stored as the subscription code, trial mode is cleared and
                // the tier comes from the returned subscription.
                if (result.Error == ErrorCode.None && match)
                {
                    SubscriptionCode = licenseKey;
                    LicenseValidator.Instance.IsTrial = false;
                    UpdateLicenseType(result.Subscription, registeredTo);
                }
            }
            else
            {
                throw new Exception(response.ReasonPhrase);
            }

            return result;
        }

        /// <summary>
        /// Requests a trial for this computer. The fixed validation value is sent in the query and
        /// also, concatenated after the computer name, in the encrypted body.
        /// </summary>
        public static async Task<TrialActivation> ActivateTrialAsync(string computerName)
        {
            var encodedComputer = HttpUtility.UrlEncode(computerName);
            var encodedValidation = HttpUtility.UrlEncode(_validation);
            var releaseModeValidation = new StringContent(
                GenerateValidation(computerName, _validation),
                Encoding.UTF8
            );
            var response = await
                Client.PostAsync(
                    _licensingAzureSite + "ActivateTrial?computerName=" + encodedComputer + "&validation=" + encodedValidation,
                    releaseModeValidation
                );

            TrialActivation result = null;

            if (response.IsSuccessStatusCode)
            {
                result =
                    JsonConvert.DeserializeObject<TrialActivation>(
                        await response.Content.ReadAsStringAsync()
                    );

                // An empty code means no trial was granted and local state is left as it was;
                // otherwise the code is persisted and the expiration is stored in local time.
                if (!string.IsNullOrEmpty(result.Subscription_Code))
                {
                    SubscriptionCode = result.Subscription_Code;
                    LicenseValidator.Instance.TrialExpirationDate = result.Expiration_Date.ToLocalTime();
                    LicenseValidator.Instance.IsTrial = true;
                }
            }
            else
            {
                throw new Exception(response.ReasonPhrase);
            }

            return result;
        }

        /// <summary>
        /// The body is JSON holding the validation and the previous activation list. The response
        /// is not read, so the task completes once the post returns.
        /// </summary>
        public static async Task DeactivateLicenseAsync(string licenseKey, List<Activation> previousActivations)
        {
            var encodedLicense = HttpUtility.UrlEncode(licenseKey);
            var validation = GenerateValidation(licenseKey);
            var content =
                new StringContent(JsonConvert.SerializeObject(new
                {
                    validation,
                    activations = previousActivations
                }),
                    Encoding.UTF8, "application/json");

            await
                Client.PostAsync($"{_licensingAzureSite}DeactivateLicense?subscriptionCode={encodedLicense}", content);
        }

        /// <summary>
        /// Fetches prices for eight product IDs, which are the same plan IDs UpdateLicenseType maps
        /// to tiers, for the given customer country.
        /// </summary>
        public static async Task<PaddlePricesResponse> GetPricesAsync(string countryCode)
        {
            return
                await
                    WebUtils
                        .PerformWebRequestAsync<PaddlePricesResponse>
                            (
                                "https://checkout.paddle.com/api/2.0/prices?product_ids=594768," +
                                "594769," +
                                "544087," +
                                "548817," +
                                "544088," +
                                "548818," +
                                "544090," +
                                $"548819&customer_country={countryCode}"
                            );
        }

        /// <summary>
        /// Synchronous lookup tied to this machine's name. It updates the tier and registered name
        /// before returning; if the result is null the tier is left alone and the registered name
        /// is cleared.
        /// </summary>
        public static Subscription GetSubscription(string code, string registeredTo)
        {
            var encodedCode = HttpUtility.UrlEncode(code);
            var encodedPC = HttpUtility.UrlEncode(Environment.MachineName);
            var encodedRegisteredTo = HttpUtility.UrlEncode(registeredTo);
            var subscription =
                WebUtils.PerformWebRequest<Subscription>(
                    _licensingAzureSite + "GetSubscription?code=" + encodedCode + "&computerName=" + encodedPC + "&registeredTo=" + encodedRegisteredTo
                );

            UpdateLicenseType(subscription, registeredTo);

            return subscription;
        }

        /// <summary>
        /// Returns the trial record even if it has expired, but only sets the validator's trial
        /// state while the trial is still running. Any exception from encoding, the request or
        /// parsing yields null.
        /// </summary>
        public static TrialActivation GetTrialActivation(string code)
        {
            try
            {
                var encodedCode = HttpUtility.UrlEncode(code);
                var subscription =
                    WebUtils.PerformWebRequest<TrialActivation>(
                        _licensingAzureSite + "GetTrialInfo?code=" + encodedCode
                    );

                if (subscription != null)
                {
                    if (subscription.Expiration_Date.ToLocalTime() > DateTime.Now)
                    {
                        LicenseValidator.Instance.TrialExpirationDate = subscription.Expiration_Date.ToLocalTime();
                        LicenseValidator.Instance.IsTrial = true;
                    }
                }

                return subscription;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads an offline license file. Decryption or JSON errors are reported as an invalid
        /// file; the file read is outside the try, so a missing file throws its own I/O exception.
        /// </summary>
        public static Subscription ReadLicenseFile(string filename, string registeredTo)
        {
            var fileData = System.IO.File.ReadAllText(filename);
            Subscription subscription = null;
            ActivationResult output;

            try
            {
                output =
                    JsonConvert.DeserializeObject<ActivationResult>(
                        StringCipher.Decrypt(fileData, _passPhrase)
                    );
            }
            catch
            {
                throw new Exception("The license file is invalid.");
            }

            // A trial record with an end date is accepted without checking the computer or name,
            // and its code is stored either way. If the end is still ahead the trial is set up;
            // otherwise trial mode is cleared and the tier drops to Lite.
            if (output.Subscription?.Status == "trialing" && output.Subscription.Cancellation_Effectivity != null)
            {
                subscription = output.Subscription;
                SubscriptionCode = output.Subscription.Subscription_Code;

                if (output.Subscription.Cancellation_Effectivity.Value.ToLocalTime() > DateTime.Now)
                {
                    LicenseValidator.Instance.TrialExpirationDate = output.Subscription.Cancellation_Effectivity.Value.ToLocalTime();
                    LicenseValidator.Instance.IsTrial = true;
                    UpdateLicenseType(subscription, "");
                }
                else
                {
                    LicenseValidator.Instance.IsTrial = false;
                    LicenseValidator.Instance.LicenseType = LicenseType.Lite;
                }
            }
            else if (output.Activations.Any(x => x.ComputerName.Equals(Environment.MachineName)))
            {
                // The computer name above must match exactly, including case, while the registered
                // name here is compared against the caller's value ignoring case.
                if (output.Activations.Any(x => x.RegisteredTo.Equals(registeredTo, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (output.Subscription != null)
                    {
                        // Next_Bill_Date is nullable; a null date makes this comparison false, so
                        // a file without a bill date is treated as expired, as is one dated before
                        // today.
                        if (output.Subscription.Next_Bill_Date >= DateTime.Today)
                        {
                            subscription = output.Subscription;
                            LicenseValidator.Instance.IsTrial = false;
                            UpdateLicenseType(subscription, registeredTo);
                        }
                        else
                        {
                            throw new Exception(
                                "The license file has expired. Please request a new license file for offline activation.");
                        }
                    }
                    else
                    {
                        throw new Exception("The license file is invalid.");
                    }
                }
                else
                {
                    // Lists the distinct registered names from the file so the user can see whose
                    // license it is.
                    var otherUsers =
                       output
                           .Activations
                           .Select(x => x.RegisteredTo)
                           .Distinct()
                           .ToList();
                    throw new Exception("This license is registered to: " + string.Join(", ", otherUsers) +
                                        ". Please purchase a license if you're not the registered license owner. Otherwise, please ensure you have entered your full name and that it exactly matches the name this license is registered under.");
                }

            }
            else
            {
                throw new Exception("The license file is not intended for use on this computer.");
            }

            return subscription;
        }

        /// <summary>
        /// Counts this installation once per user: Data2 under the user's key is 0 or missing until
        /// the count has been attempted.
        /// </summary>
        public static async Task UpdateInstallCounter()
        {
            if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\PribeDex\PrintableCal", "Data2", 0)) == 0)
            {
                // Any failure of the report is ignored and the flag below is still written, so a
                // failed report is not retried.
                try
                {
                    using (var client = new HttpClient())
                    {
                        var encodedValidation = HttpUtility.UrlEncode("INSTALL_VALIDATION_PLACEHOLDER");
                        var installType = Convert.ToInt32(TrackingType).ToString();

                        var response = await
                            client.PostAsync(
                                _licensingAzureSite + "TrackPrintableCalInstallation?installType=" +
                                installType + "&validation=" + encodedValidation, null
                            );
                    }
                }
                catch
                {
                }

                // Ensure the registry entry is created to denote that
                // the installation has been counted
                RegistryKey regKey = null;
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
                RegistryKey key2 = key?.OpenSubKey("PribeDex", true);
                if (key2 != null)
                {
                    regKey = key2.OpenSubKey("PrintableCal", true);
                }
                else
                {
                    key2 = key?.CreateSubKey("PribeDex");
                    regKey = key2?.CreateSubKey("PrintableCal");
                }

                if (regKey == null)
                {
                    regKey = key2?.CreateSubKey("PrintableCal");
                }

                // Marks the installation as counted so later calls skip the request.
                regKey?.SetValue("Data2", 1);
            }
        }

        /// <summary>
        /// Sets the validator's tier from a subscription and keeps the settings' registered name in
        /// step. The name is stored only when the plan switch runs; a null subscription, a paused
        /// or deleted one, a trial, or one whose cancellation has taken effect clears it to the
        /// empty string.
        /// </summary>
        public static void UpdateLicenseType(Subscription subscription, string registeredTo)
        {
            var regToValue = "";

            if (subscription != null)
            {
                const string account_on_hold = "paused";
                const string cancelled = "deleted";
                const string trialing = "trialing";

                if (subscription.Status == cancelled || subscription.Status == account_on_hold)
                {
                    // If the subscription has been cancelled, set their license 
                    // type to Lite
                    LicenseValidator.Instance.LicenseType = LicenseType.Lite;
                }
                else if (subscription.Status == trialing)
                {
                    // A trialing subscription without an end date leaves the tier unchanged.
                    if (subscription.Cancellation_Effectivity.HasValue)
                    {
                        if (subscription.Cancellation_Effectivity.Value.ToLocalTime() > DateTime.Now)
                        {
                            LicenseValidator.Instance.TrialExpirationDate =
                                subscription.Cancellation_Effectivity.Value.ToLocalTime();
                            // Trials run at the Ultimate tier until their end date.
                            LicenseValidator.Instance.LicenseType = LicenseType.Ultimate;
                            LicenseValidator.Instance.IsTrial = true;

                        }
                        else
                        {
                            LicenseValidator.Instance.LicenseType = LicenseType.Lite;
                        }
                    }
                }
                else
                {
                    var effectivityReached = false;

                    // A cancellation date still in the future keeps the paid tier until it
                    // arrives.
                    if (subscription.Cancellation_Effectivity.HasValue)
                    {
                        if (subscription.Cancellation_Effectivity.Value.ToLocalTime() <= DateTime.Now)
                        {
                            LicenseValidator.Instance.LicenseType = LicenseType.Lite;
                            effectivityReached = true;
                        }
                    }

                    if (!effectivityReached)
                    {
                        // Two plan IDs map to each tier; for example 548818 gives Premium and
                        // stores the name. An unknown ID gives Lite but still stores the name.
                        switch (subscription.Subscription_Plan_ID)
                        {
                            case 594768:
                            case 594769:
                                LicenseValidator.Instance.LicenseType = LicenseType.Basic;
                                regToValue = registeredTo;
                                break;
                            case 544087:
                            case 548817:
                                LicenseValidator.Instance.LicenseType = LicenseType.Standard;
                                regToValue = registeredTo;
                                break;
                            case 544088:
                            case 548818:
                                LicenseValidator.Instance.LicenseType = LicenseType.Premium;
                                regToValue = registeredTo;
                                break;
                            case 544090:
                            case 548819:
                                LicenseValidator.Instance.LicenseType = LicenseType.Ultimate;
                                regToValue = registeredTo;
                                break;
                            default:
                                LicenseValidator.Instance.LicenseType = LicenseType.Lite;
                                regToValue = registeredTo;
                                break;
                        }
                    }
                    
                }
            }

            // Saves only when the value changed, so repeated checks do not rewrite the settings.
            if (Settings.RegisteredTo != regToValue)
            {
                // Update registered to in the settings
                Settings.RegisteredTo = regToValue;
                Settings.Save();
            }
        }

        /// <summary>
        /// Posts the subscription ID and new plan ID, encrypted together as the body. The response
        /// is parsed whatever its HTTP status.
        /// </summary>
        public static async Task<PaddleSubscriptionMoveUserResponse> UpgradeSubscriptionAsync(Subscription subscription,
                                                                                              long newSubscriptionPlanId)
        {
            var stringContent = new StringContent(
                GenerateValidation(subscription.Subscription_ID.ToString(), newSubscriptionPlanId.ToString()),
                Encoding.UTF8
            );
            // Placeholder {1} is the site and comes first, so the URL reads site, then
            // subscriptionId {0}, then newSubscriptionPlanId {2}.
            var response =
                await
                Client.PostAsync(string.Format("{1}UpgradeLicense?subscriptionId={0}&newSubscriptionPlanId={2}", subscription.Subscription_ID, _licensingAzureSite, newSubscriptionPlanId), stringContent);

            return JsonConvert.DeserializeObject<PaddleSubscriptionMoveUserResponse>(await response.Content.ReadAsStringAsync());
        }


        /// <summary>
        /// Concatenates the values with no separator and encrypts the result with the passphrase;
        /// for example ("KEY", "PC1") encrypts "KEYPC1".
        /// </summary>
        private static string GenerateValidation(params string[] values)
        {
            var validation = new StringBuilder();
            foreach (var value in values)
            {
                validation.Append(value);
            }

            return StringCipher.Encrypt(validation.ToString(), _passPhrase);
        }

    }
}
