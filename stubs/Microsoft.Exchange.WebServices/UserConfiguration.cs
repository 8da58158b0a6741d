// Stand-in for UserConfiguration of Exchange Web Services (Microsoft.Exchange.WebServices.Data): the
// client library isn't served and a server can't be had here. Reads the XML data a folder of a
// StandInExchangeServer holds under a configuration name (Folder.SetUserConfiguration), e.g. a
// mailbox's category list.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    [Flags]
    public enum UserConfigurationProperties
    {
        XmlData = 4
    }

    public sealed class UserConfiguration
    {
        private UserConfiguration(string name, byte[] xmlData)
        {
            Name = name;
            XmlData = xmlData;
        }

        public string Name { get; }

        public byte[] XmlData { get; }

        public static UserConfiguration Bind(ExchangeService service, string name, FolderId parentFolderId,
            UserConfigurationProperties properties)
        {
            if (service.RequestedServerVersion < ExchangeVersion.Exchange2010)
                throw new ServiceVersionException("UserConfiguration.Bind is only valid for Exchange Server version Exchange2010 or later.");

            byte[] data = service.Resolve(parentFolderId).GetUserConfiguration(name);
            if (data == null)
                throw new ServiceResponseException("The specified object was not found in the store.");
            return new UserConfiguration(name, (properties & UserConfigurationProperties.XmlData) != 0 ? (byte[])data.Clone() : null);
        }
    }
}
