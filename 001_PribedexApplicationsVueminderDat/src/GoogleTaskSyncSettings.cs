/*
 * Declares protobuf-net contracts for syncing tasks with a Google account: a settings message
 * whose five optional members each carry a DefaultValue matching their field initializer, and a
 * three-member enum of background kinds. Protobuf-net omits a member equal to its declared
 * default, and deserialization leaves the initializer in place. So an unchanged setting
 * round-trips without taking any bytes on the wire.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"GoogleTaskSyncSettings")]
	public class GoogleTaskSyncSettings : IExtensible
	{
		/// <summary>
		/// Example: a Frequency of "Every hour" is not written; on reading, the field initializer
		/// supplies it again.
		/// </summary>
		private string _Frequency = "Every hour";
		[ProtoMember(1, IsRequired = false, Name = @"Frequency", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("Every hour")]
		public string Frequency
		{
			get { return _Frequency; }
			set { _Frequency = value; }
		}

		private bool _ApplyDefaults = true;
		[ProtoMember(2, IsRequired = false, Name = @"ApplyDefaults", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(true)]
		public bool ApplyDefaults
		{
			get { return _ApplyDefaults; }
			set { _ApplyDefaults = value; }
		}
		
		/// <summary>
		/// Encoded as a plain varint rather than zigzag. The -1 default is skipped, but any other
		/// negative value takes ten bytes on the wire.
		/// </summary>
		private long _LastSyncTicks = -1;
		[ProtoMember(3, IsRequired = false, Name = @"LastSyncTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[System.ComponentModel.DefaultValue(-1L)]
		public long LastSyncTicks
		{
			get { return _LastSyncTicks; }
			set { _LastSyncTicks = value; }
		}

		private string _EmailAddress = "";
		[ProtoMember(4, IsRequired = false, Name = @"EmailAddress", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string EmailAddress
		{
			get { return _EmailAddress; }
			set { _EmailAddress = value; }
		}

		private byte[] _EncryptedToken = null;
		[ProtoMember(5, IsRequired = false, Name = @"EncryptedToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public byte[] EncryptedToken
		{
			get { return _EncryptedToken; }
			set { _EncryptedToken = value; }
		}

		/// <summary>
		/// Holds fields with unknown tags met while reading, so they are written back out on the
		/// next serialization.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::ProtoBuf.ProtoContract(Name = @"BackgroundTypeEnum")]
	public enum BackgroundTypeEnum
	{

		[global::ProtoBuf.ProtoEnum(Name = @"COLOR", Value = 0)]
		COLOR = 0,
		[global::ProtoBuf.ProtoEnum(Name = @"FILE", Value = 1)]
		FILE = 1,
		[global::ProtoBuf.ProtoEnum(Name = @"URL", Value = 2)]
		URL = 2
	}

}
