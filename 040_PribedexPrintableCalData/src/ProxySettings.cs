/*
 * Holds proxy settings as a protobuf-net message: a leading flag that defaults to true, an
 * explicit server and port, and optional credentials. The type only stores values. It neither
 * opens connections nor checks the fields against each other.
 */
using System;
using System.ComponentModel;

using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	[global::System.Serializable, ProtoContract(Name="ProxySettings")]
	public class ProxySettings : global::ProtoBuf.IExtensible
	{
		public ProxySettings() {}
		
		/// <summary>
		/// Initialized to true and declared with DefaultValue(true), so true is omitted on write
		/// and false is the value that appears on the wire.
		/// </summary>
		private bool _UseInternetExplorer = true;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"UseInternetExplorer", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(true)]
		public bool UseInternetExplorer
		{
			get { return _UseInternetExplorer; }
			set { _UseInternetExplorer = value; }
		}
		private string _ProxyServer = "";
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ProxyServer", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string ProxyServer
		{
			get { return _ProxyServer; }
			set { _ProxyServer = value; }
		}
		/// <summary>
		/// 0 is the default. No range check is made against valid port numbers, so any int is
		/// stored.
		/// </summary>
		private int _ProxyPort = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ProxyPort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int ProxyPort
		{
			get { return _ProxyPort; }
			set { _ProxyPort = value; }
		}
		/// <summary>
		/// False by default. The username, domain and password fields are kept whatever this flag
		/// holds.
		/// </summary>
		private bool _RequiresAuthentication = default(bool);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RequiresAuthentication", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool RequiresAuthentication
		{
			get { return _RequiresAuthentication; }
			set { _RequiresAuthentication = value; }
		}
		private string _Username = "";
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Username", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Username
		{
			get { return _Username; }
			set { _Username = value; }
		}
		private string _Domain = "";
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Domain", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Domain
		{
			get { return _Domain; }
			set { _Domain = value; }
		}
		/// <summary>
		/// The setter keeps the string exactly as given, and nothing in this type encrypts or
		/// decrypts it.
		/// </summary>
		private string _EncryptedPassword = "";
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"EncryptedPassword", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string EncryptedPassword
		{
			get { return _EncryptedPassword; }
			set { _EncryptedPassword = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
