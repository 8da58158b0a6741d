/*
 * Creates, caches and hands out Exchange Web Services connections keyed by mailbox name. A second
 * process-wide map keeps the last credentials used for each mailbox. Every Connect overload first
 * asks GetService for a cached instance and builds a new one through CreateService only when none
 * matches the requested version. New services find their endpoint either by autodiscovery, where
 * RedirectionUrlValidationCallback accepts only https redirects, or from an explicit server URL.
 * Creating a service also installs CertificateValidationCallBack as the server certificate check
 * for the whole process.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Pribedex.PrintableCal.Common;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    public class ExchangeServiceManager
    {
        /// <summary>
        /// Last credentials passed to a username and password overload for each mailbox; written
        /// only by UpdateCredentials and read by GetCredentials.
        /// </summary>
        private static ConcurrentDictionary<string, NetworkCredential> _credentials = new ConcurrentDictionary<string, NetworkCredential>();
        /// <summary>
        /// Cached services per mailbox. Entries are added with TryAdd, so an existing entry is
        /// never replaced here; GetService removes an entry when its version does not match.
        /// </summary>
        private static ConcurrentDictionary<string, ExchangeService> _exchangeServices = new ConcurrentDictionary<string, ExchangeService>();

        public static ExchangeService Connect(ExchangeSource source, ExchangeVersion minVersion)
        {
            // A cached service is returned as it is, without re-applying the source's login
            // settings; UseDefaultLogin, Username, Password and Domain are used only on a cache
            // miss.
            var service = GetService(source.MailboxName, minVersion);
            if (service is null)
            {
                if (source.UseDefaultLogin)
                    service = Connect(source.MailboxName, source.ExchangeServerUrl, minVersion);
                else
                {
                    // The password becomes a plain string because the overload below builds a
                    // NetworkCredential from strings.
                    var password = Security.ToInsecureString(source.Password);
                    service = Connect(source.MailboxName, source.ExchangeServerUrl, source.Username, password, source.Domain, minVersion);
                }
            }
            return service;
        }

        public static ExchangeService Connect(string mailbox, ExchangeVersion minVersion)
        {
            var service = GetService(mailbox, minVersion);
            if (service is null)
            {
                service = CreateService(minVersion);
                service.UseDefaultCredentials = true;
                // Autodiscovery runs under the process's default credentials. The service is
                // cached only if Url is set afterward, so an instance without a Url is returned
                // but not cached, and the next call builds a new one.
                service.AutodiscoverUrl(mailbox, RedirectionUrlValidationCallback);
                if (service.Url != null)
                    _exchangeServices.TryAdd(mailbox, service);
            }
            return service;
        }

        public static ExchangeService Connect(string mailbox, string serverUrl, ExchangeVersion minVersion)
        {
            var service = GetService(mailbox, minVersion);
            if (service is null)
            {
                service = CreateService(minVersion);
                service.UseDefaultCredentials = true;
                service.Url = new Uri(serverUrl);
                // With an explicit URL the service is cached at once; nothing here checks that the
                // server answers.
                _exchangeServices.TryAdd(mailbox, service);
            }
            return service;
        }

        public static ExchangeService Connect(string mailbox, string username, string password, string domain, ExchangeVersion minVersion)
        {
            var service = GetService(mailbox, minVersion);
            // Credentials are built even when a cached service exists, so UpdateCredentials can
            // apply the latest username and password to it.
            var credentials = new NetworkCredential(username, password, domain);
            if (service is null)
            {
                service = CreateService(minVersion);
                service.Credentials = credentials;
                service.AutodiscoverUrl(mailbox, RedirectionUrlValidationCallback);
            }
            // A new autodiscovered service is cached only inside UpdateCredentials, and only when
            // discovery set its Url; otherwise neither the service nor the credentials are
            // recorded.
            UpdateCredentials(mailbox, service, credentials);
            return service;
        }

        public static ExchangeService Connect(string mailbox, string serverUrl, string username, string password, string domain,
            ExchangeVersion minVersion)
        {
            var service = GetService(mailbox, minVersion);
            var credentials = new NetworkCredential(username, password, domain);
            if (service is null)
            {
                service = CreateService(minVersion);
                service.Credentials = credentials;
                service.Url = new Uri(serverUrl);
                // This path caches the service before UpdateCredentials runs, so the TryAdd there
                // leaves the entry unchanged.
                _exchangeServices.TryAdd(mailbox, service);
            }

            UpdateCredentials(mailbox, service, credentials);
            return service;
        }

        public static NetworkCredential GetCredentials(string mailbox)
        {
            NetworkCredential credentials = null;
            // Returns null when no username and password connection has been recorded for the
            // mailbox.
            if (_credentials.ContainsKey(mailbox))
                _credentials.TryGetValue(mailbox, out credentials);

            return credentials;
        }

        public static ExchangeService GetService(string mailbox, ExchangeVersion minVersion)
        {
            ExchangeService service = null;
            if (_exchangeServices.ContainsKey(mailbox))
            {
                _exchangeServices.TryGetValue(mailbox, out service);
                if (service != null)
                {
                    // The version must equal minVersion exactly. For example, a cached
                    // Exchange2010_SP2 service requested with Exchange2013 is removed and null is
                    // returned, so the caller builds a fresh one.
                    if (service.RequestedServerVersion != minVersion)
                    {
                        _ = _exchangeServices.TryRemove(mailbox, out service);
                        service = null;
                    }
                }
            }
            return service;
        }
        private static bool CertificateValidationCallBack(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // If the certificate is a valid, signed certificate, return true.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // sslPolicyErrors is compared by equality, so a name mismatch combined with chain
                // errors reaches the final else and is rejected. A null chain or status list skips
                // the loop and is accepted.
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        if ((certificate.Subject == certificate.Issuer) &&
                           (status.Status == X509ChainStatusFlags.UntrustedRoot))
                        {
                            // Self-signed certificates with an untrusted root are valid. 
                            continue;
                        }
                        else
                        {
                            if (status.Status != X509ChainStatusFlags.NoError)
                            {
                                // If there are any other errors in the certificate chain, the certificate is invalid,
                                // so the method returns false.
                                return false;
                            }
                        }
                    }
                }

                // When processing reaches this line, the only errors in the certificate chain are 
                // untrusted root errors for self-signed certificates. These certificates are valid
                // for default Exchange server installations, so return true.
                return true;
            }
            else
            {
                // In all other cases, return false.
                return false;
            }
        }

        private static ExchangeService CreateService(ExchangeVersion version)
        {
            // Assigning replaces any callback already set on ServicePointManager, and it applies
            // to every HTTPS connection that goes through it in the process, not only to this
            // service.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CertificateValidationCallBack);
            ExchangeService service = new ExchangeService(version);
            service.TraceEnabled = true;
            // Casting long.MaxValue sets every bit, which turns on all trace flags.
            service.TraceFlags = (TraceFlags)long.MaxValue;
            service.Timeout = 15 * 1000; // 15 seconds
            return service;
        }

        private static bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            bool result = false;

            // new Uri throws UriFormatException for a string that is not an absolute URI, so a
            // malformed redirect surfaces as an exception rather than as false.
            Uri redirectionUri = new Uri(redirectionUrl);

            // Uri normalizes the scheme to lowercase, so an HTTPS redirect also passes, while an
            // http redirect is refused.
            if (redirectionUri.Scheme == "https")
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Does nothing when the service has no Url. Otherwise it sets the credentials on the
        /// service, caches the service if the mailbox has no entry yet, and adds or overwrites the
        /// mailbox's credentials for GetCredentials.
        /// </summary>
        private static void UpdateCredentials(string mailbox, ExchangeService service, NetworkCredential credentials)
        {
            if (service != null && service.Url != null)
            {
                service.Credentials = credentials;
                _exchangeServices.TryAdd(mailbox, service);
                if (!_credentials.ContainsKey(mailbox))
                    _credentials.TryAdd(mailbox, credentials);
                else
                    _credentials[mailbox] = credentials;
            }
        }
    }
}
