/*
 * Holds a snapshot of subscription and billing details as a protobuf-net message, so it can be
 * written to and read back from a cache. Each member is a property over a private field whose
 * initializer matches its DefaultValue attribute. protobuf-net skips writing a member whose value
 * equals that default, and on reading it leaves absent members at their initializer. Timestamps
 * are carried as long tick counts and strings default to empty. Fields this contract does not
 * declare are kept in the extension object, so they survive a read-then-write cycle.
 */
using System;
using System.ComponentModel;

using ProtoBuf;


namespace Pribedex.PrintableCal.Data
{
	/// <summary>
	/// The contract name and each member's field number fix the wire layout, and data already
	/// cached depends on them, so existing numbers must not be reused or renumbered.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name="CachedSubscriptionData")]
	public class CachedSubscriptionData : global::ProtoBuf.IExtensible
	{
		public CachedSubscriptionData() {}
		
		/// <summary>
		/// Tick count for when the cache entry lapses. 0 is the default, so an unset value is
		/// omitted on write and reads back as 0. The class itself never compares it to the clock.
		/// </summary>
		private long _CacheExpirationTicks = default(long);
		/// <summary>
		/// TwosComplement writes a plain varint, so small non-negative values are short but any
		/// negative long costs ten bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CacheExpirationTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long CacheExpirationTicks
		{
			get { return _CacheExpirationTicks; }
			set { _CacheExpirationTicks = value; }
		}
		private string _BillingUrl = "";
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BillingUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string BillingUrl
		{
			get { return _BillingUrl; }
			set { _BillingUrl = value; }
		}
		private string _CancellationUrl = "";
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"CancellationUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string CancellationUrl
		{
			get { return _CancellationUrl; }
			set { _CancellationUrl = value; }
		}
		/// <summary>
		/// As with the other tick fields, 0 stands for unset because 0 is both the initializer and
		/// the declared default.
		/// </summary>
		private long _CancellationEffectivityTicks = default(long);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"CancellationEffectivityTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long CancellationEffectivityTicks
		{
			get { return _CancellationEffectivityTicks; }
			set { _CancellationEffectivityTicks = value; }
		}
		private string _CustomerName = "";
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"CustomerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string CustomerName
		{
			get { return _CustomerName; }
			set { _CustomerName = value; }
		}
		private string _EmailAddress = "";
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"EmailAddress", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string EmailAddress
		{
			get { return _EmailAddress; }
			set { _EmailAddress = value; }
		}
		/// <summary>
		/// Stored as given: nothing here rejects zero or negative counts, and 0 is the default that
		/// is never written.
		/// </summary>
		private int _LicenseQuantity = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"LicenseQuantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int LicenseQuantity
		{
			get { return _LicenseQuantity; }
			set { _LicenseQuantity = value; }
		}
		private bool _MarketingConsent = default(bool);
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"MarketingConsent", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool MarketingConsent
		{
			get { return _MarketingConsent; }
			set { _MarketingConsent = value; }
		}
		private long _NextBillDateTicks = default(long);
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"NextBillDateTicks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long NextBillDateTicks
		{
			get { return _NextBillDateTicks; }
			set { _NextBillDateTicks = value; }
		}
		/// <summary>
		/// Encoded exactly like the tick members above, as a varint long that defaults to 0.
		/// </summary>
		private long _NextRetryDate = default(long);
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"NextRetryDate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long NextRetryDate
		{
			get { return _NextRetryDate; }
			set { _NextRetryDate = value; }
		}
		private string _Status = "";
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"Status", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Status
		{
			get { return _Status; }
			set { _Status = value; }
		}
		private string _SubscriptionCode = "";
		[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"SubscriptionCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string SubscriptionCode
		{
			get { return _SubscriptionCode; }
			set { _SubscriptionCode = value; }
		}
		private long _SubscriptionId = default(long);
		[global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"SubscriptionId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long SubscriptionId
		{
			get { return _SubscriptionId; }
			set { _SubscriptionId = value; }
		}
		private long _SubscriptionPlanId = default(long);
		[global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"SubscriptionPlanId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long SubscriptionPlanId
		{
			get { return _SubscriptionPlanId; }
			set { _SubscriptionPlanId = value; }
		}
		/// <summary>
		/// Buffer for fields this contract does not declare. GetExtensionObject hands the buffer to
		/// protobuf-net and creates it on first need only when createIfMissing is true, so unknown
		/// data that was read in is written back out.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
