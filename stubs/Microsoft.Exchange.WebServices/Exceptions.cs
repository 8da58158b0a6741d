// Stand-in for the exceptions of Exchange Web Services (Microsoft.Exchange.WebServices.Data and
// .Autodiscover): the client library isn't served here; these are the ones its callers catch and the
// stand-in throws.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>A failure found on the client's side, before or without a server's answer.</summary>
    public class ServiceLocalException : Exception
    {
        public ServiceLocalException(string message) : base(message) { }
    }

    /// <summary>Autodiscover could not find the server for a mailbox.</summary>
    public class AutodiscoverLocalException : ServiceLocalException
    {
        public AutodiscoverLocalException(string message) : base(message) { }
    }

    /// <summary>A call needs a newer requested server version than the service was made with.</summary>
    public class ServiceVersionException : ServiceLocalException
    {
        public ServiceVersionException(string message) : base(message) { }
    }

    /// <summary>The request itself failed (no connection, HTTP error); the WebException is inner.</summary>
    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>The server answered the request with an error.</summary>
    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string message) : base(message) { }
    }
}

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    public class AutodiscoverRemoteException : Exception
    {
        public AutodiscoverRemoteException(string message) : base(message) { }
    }

    public class AutodiscoverResponseException : Exception
    {
        public AutodiscoverResponseException(string message) : base(message) { }
    }
}
