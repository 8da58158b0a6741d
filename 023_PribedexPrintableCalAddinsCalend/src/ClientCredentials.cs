using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// This is an internal class that provides credentials in encrypted format.
	/// </summary>
	/// <remarks>
	/// Changing the password or (some of the other credentials) will invalidate the encrypted
	/// string data below.  This is intentional: it forces the change of strings when the
	/// credentials are changed.
	/// </remarks>
	internal static class ClientCredentials
	{
		/// <summary>
		/// Each constant is returned unchanged by a matching property below; this class never
		/// decrypts them.
		/// </summary>
		const string _clientIdentifierEncrypted = "YOUR_ENCRYPTED_CLIENT_ID";
		const string _apiKeyEncrypted = "YOUR_ENCRYPTED_API_KEY";
		const string _clientSecretEncrypted = "YOUR_ENCRYPTED_CLIENT_SECRET";

		/// <summary>
		/// Gets the encrypted API key.
		/// </summary>
		public static string ApiKeyEncrypted => _apiKeyEncrypted;

		/// <summary>
		/// Gets the encrypted client ID.
		/// </summary>
		public static string ClientIdentifierEncrypted => _clientIdentifierEncrypted;

		/// <summary>
		/// Gets the encrypted client secret.
		/// </summary>
		public static string ClientSecretEncrypted => _clientSecretEncrypted;
	}
}
