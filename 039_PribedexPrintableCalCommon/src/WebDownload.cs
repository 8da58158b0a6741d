using System.Net;

namespace Pribedex.PrintableCal.Common {
    public class WebDownload : WebClient {
        public WebDownload() {
            // Adding headers to fix bug <= AccessDenied_DeniedByLicense
            Headers.Add("user-agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/70.0.3538.102 Safari/537.36");
            // Setting proxy to use default IE proxy, useful in the case of being behind a proxy
            // that requires credentials for connecting
            Proxy = WebRequest.DefaultWebProxy;
        }

        /// <summary>
        /// Timeout is in milliseconds, and 60000 is used unless one is passed in.
        /// </summary>
        public WebDownload(int timeout) : this() {
            _timeout = timeout;
        }

        private int _timeout = 60000; // Time in milliseconds
        public int Timeout {
            get { return _timeout; }
            set { _timeout = value; }
        }

        protected override WebRequest GetWebRequest(System.Uri address) {
            WebRequest webRequest = base.GetWebRequest(address);
            // Applies the timeout to each request. WebClient has no timeout property of its own.
            webRequest.Timeout = _timeout;
            return webRequest;
        }
    }
}
