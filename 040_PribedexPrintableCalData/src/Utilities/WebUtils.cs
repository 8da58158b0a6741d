using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Data.Utilities
{
    public static class WebUtils
    {
        public static void OpenWebPage(string url)
        {
            ProcessUtils.OpenWebPage(url);
        }

        /// <summary>
        /// GETs url and reads the JSON answer as T.
        /// </summary>
        public static T PerformWebRequest<T>(string url)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JsonConvert.DeserializeObject<T>(client.DownloadString(url));
            }
        }

        public static async Task<T> PerformWebRequestAsync<T>(string url)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JsonConvert.DeserializeObject<T>(await client.DownloadStringTaskAsync(url));
            }
        }

        /// <summary>
        /// Sets the proxy every web request of the process uses: none when the settings hold no
        /// proxy, the system's when they say so, else the server and credentials they name.
        /// </summary>
        public static void UpdateDefaultWebProxy(ProgramSettings settings)
        {
            ProxySettings proxy = settings.ProxySettings;
            if (proxy == null)
            {
                WebRequest.DefaultWebProxy = null;
            }
            else if (proxy.UseInternetExplorer)
            {
                WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                WebProxy webProxy = new WebProxy(proxy.ProxyServer, proxy.ProxyPort);
                if (proxy.RequiresAuthentication)
                {
                    webProxy.Credentials = new NetworkCredential(proxy.Username, Security.DecryptString(proxy.EncryptedPassword), proxy.Domain);
                }
                WebRequest.DefaultWebProxy = webProxy;
            }
        }
    }
}
