/*
 * Holds a snapshot of license, subscription and billing details as a protobuf-net message so it
 * can be stored or sent and read back. Each property wraps a private field whose initial value
 * matches its DefaultValue attribute. protobuf-net skips writing any member whose value still
 * equals that attribute, so only changed values reach the output. The numbers 1 to 16 in the
 * ProtoMember attributes identify the fields on the wire. Through IExtensible, fields with numbers
 * this class does not declare are kept in extensionObject, so they survive a read-then-write round
 * trip.
 */
using System;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable]
    [ProtoBuf.ProtoContract(Name = "CachedLicenseData")]
    public class CachedLicenseData : ProtoBuf.IExtensible
    {
        /// <summary>
        /// The timestamp-like members are plain longs and nothing here converts them to dates.
        /// Because 0 is both the initial value and the skipped default, an explicit 0 and an absent
        /// field read back the same.
        /// </summary>
        private long _CacheExpirationTicks = 0L;

        /// <summary>
        /// The field number, not the property name, is what stored data is matched on, so
        /// renumbering makes existing data land in the wrong member. TwosComplement writes a
        /// varint, so small positive values take one or two bytes and any negative value takes ten.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name = "CacheExpirationTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long CacheExpirationTicks
        {
            get { return _CacheExpirationTicks; }
            set { _CacheExpirationTicks = value; }
        }

        /// <summary>
        /// Strings start as "" rather than null, so a new object or one read from data lacking
        /// field 2 returns an empty string. The setter does no null check, and protobuf-net writes
        /// nothing for a null string.
        /// </summary>
        private string _BillingUrl = "";

        [ProtoBuf.ProtoMember(2, IsRequired = false, Name = "BillingUrl", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BillingUrl
        {
            get { return _BillingUrl; }
            set { _BillingUrl = value; }
        }

        private long _UpdateExpirationTicks = 0L;

        [ProtoBuf.ProtoMember(3, IsRequired = false, Name = "UpdateExpirationTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long UpdateExpirationTicks
        {
            get { return _UpdateExpirationTicks; }
            set { _UpdateExpirationTicks = value; }
        }

        private long _LicenseExpirationTicks = 0L;

        [ProtoBuf.ProtoMember(4, IsRequired = false, Name = "LicenseExpirationTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long LicenseExpirationTicks
        {
            get { return _LicenseExpirationTicks; }
            set { _LicenseExpirationTicks = value; }
        }

        private string _CustomerName = "";

        [ProtoBuf.ProtoMember(5, IsRequired = false, Name = "CustomerName", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        private string _EmailAddress = "";

        [ProtoBuf.ProtoMember(6, IsRequired = false, Name = "EmailAddress", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = value; }
        }

        /// <summary>
        /// As an int with TwosComplement, a negative quantity is sign-extended to a ten-byte
        /// varint, while values from 1 to 127 fit in one byte.
        /// </summary>
        private int _LicenseQuantity = 0;

        [ProtoBuf.ProtoMember(7, IsRequired = false, Name = "LicenseQuantity", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int LicenseQuantity
        {
            get { return _LicenseQuantity; }
            set { _LicenseQuantity = value; }
        }

        private long _NextBillDateTicks = 0L;

        [ProtoBuf.ProtoMember(8, IsRequired = false, Name = "NextBillDateTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long NextBillDateTicks
        {
            get { return _NextBillDateTicks; }
            set { _NextBillDateTicks = value; }
        }

        private string _Status = "";

        [ProtoBuf.ProtoMember(9, IsRequired = false, Name = "Status", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private string _LicenseKey = "";

        [ProtoBuf.ProtoMember(10, IsRequired = false, Name = "LicenseKey", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string LicenseKey
        {
            get { return _LicenseKey; }
            set { _LicenseKey = value; }
        }

        private long _SubscriptionId = 0L;

        [ProtoBuf.ProtoMember(11, IsRequired = false, Name = "SubscriptionId", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long SubscriptionId
        {
            get { return _SubscriptionId; }
            set { _SubscriptionId = value; }
        }

        private string _Product = "";

        [ProtoBuf.ProtoMember(12, IsRequired = false, Name = "Product", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Product
        {
            get { return _Product; }
            set { _Product = value; }
        }

        private long _LicenseCacheExpirationTicks = 0L;

        [ProtoBuf.ProtoMember(13, IsRequired = false, Name = "LicenseCacheExpirationTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public long LicenseCacheExpirationTicks
        {
            get { return _LicenseCacheExpirationTicks; }
            set { _LicenseCacheExpirationTicks = value; }
        }

        /// <summary>
        /// Only true is written, because false equals the default, so data that never carried field
        /// 14 reads back as false.
        /// </summary>
        private bool _IsTrial = false;

        [ProtoBuf.ProtoMember(14, IsRequired = false, Name = "IsTrial", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool IsTrial
        {
            get { return _IsTrial; }
            set { _IsTrial = value; }
        }

        private string _RegisteredTo = "";

        [ProtoBuf.ProtoMember(15, IsRequired = false, Name = "RegisteredTo", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RegisteredTo
        {
            get { return _RegisteredTo; }
            set { _RegisteredTo = value; }
        }

        private string _ComputerName = "";

        [ProtoBuf.ProtoMember(16, IsRequired = false, Name = "ComputerName", DataFormat = ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ComputerName
        {
            get { return _ComputerName; }
            set { _ComputerName = value; }
        }

        /// <summary>
        /// Starts null and is filled only when protobuf-net meets field numbers not declared above,
        /// or when an extension is created on request.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Implemented explicitly, so it is reachable only through the IExtensible interface. The
        /// Extensible helper creates the storage on demand when createIfMissing is true, and
        /// otherwise can hand back the still-null field.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
