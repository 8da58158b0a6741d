/*
 * Describes one contact as a protobuf-net message with tags 1 to 45. It covers name parts, email
 * and phone details, mobile messaging, business and home addresses, dates, notes, links,
 * categories and bookkeeping values such as UID, SequenceNumber, TimeStampTicks and Deleted.
 * Optional scalar fields are skipped on write when equal to their DefaultValue, so each
 * initializer must match its attribute for a round trip to return the same value. Repeated fields
 * are get-only lists created with the object and filled in place on read. Some data appear both as
 * a single field and as a list, and the class stores each copy separately without syncing them.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace Pribedex.Applications.Vueminder.Data
{
    [Serializable, ProtoContract(Name="ContactData")]
    public class ContactData : IExtensible
    {
        /// <summary>
        /// protobuf-net needs this parameterless constructor to create the instance before filling
        /// its fields. Initializers run first, so every string starts empty ("Default" for Group),
        /// every list starts empty and never null, and every nested message starts null.
        /// </summary>
        public ContactData() {}

        /// <summary>
        /// FullName, FileAs and the separate name parts are independent fields. Nothing here builds
        /// FullName from FirstName and LastName, or splits it the other way.
        /// </summary>
        string _FullName = "";
        [ProtoMember(1, IsRequired = false, Name=@"FullName", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string FullName
        {
          get { return _FullName; }
          set { _FullName = value; }
        }
        string _FileAs = "";
        [ProtoMember(2, IsRequired = false, Name=@"FileAs", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string FileAs
        {
          get { return _FileAs; }
          set { _FileAs = value; }
        }
        string _Title = "";
        [ProtoMember(3, IsRequired = false, Name=@"Title", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Title
        {
          get { return _Title; }
          set { _Title = value; }
        }
        string _FirstName = "";
        [ProtoMember(4, IsRequired = false, Name=@"FirstName", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string FirstName
        {
          get { return _FirstName; }
          set { _FirstName = value; }
        }
        string _MiddleName = "";
        [ProtoMember(5, IsRequired = false, Name=@"MiddleName", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string MiddleName
        {
          get { return _MiddleName; }
          set { _MiddleName = value; }
        }
        string _LastName = "";
        [ProtoMember(6, IsRequired = false, Name=@"LastName", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string LastName
        {
          get { return _LastName; }
          set { _LastName = value; }
        }
        string _Suffix = "";
        [ProtoMember(7, IsRequired = false, Name=@"Suffix", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Suffix
        {
          get { return _Suffix; }
          set { _Suffix = value; }
        }
        /// <summary>
        /// A single address kept alongside the EmailAddresses list at tag 40. Writing one leaves
        /// the other unchanged.
        /// </summary>
        string _EmailAddress = "";
        [ProtoMember(8, IsRequired = false, Name=@"EmailAddress", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string EmailAddress
        {
          get { return _EmailAddress; }
          set { _EmailAddress = value; }
        }
        /// <summary>
        /// The four Mobile strings are stored as given, with no format check. MobileSendToAddress
        /// is not derived here from the carrier, user name or number.
        /// </summary>
        string _MobileCarrier = "";
        [ProtoMember(9, IsRequired = false, Name=@"MobileCarrier", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string MobileCarrier
        {
          get { return _MobileCarrier; }
          set { _MobileCarrier = value; }
        }
        string _MobileUsername = "";
        [ProtoMember(10, IsRequired = false, Name=@"MobileUsername", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string MobileUsername
        {
          get { return _MobileUsername; }
          set { _MobileUsername = value; }
        }
        string _MobilePhoneNumber = "";
        [ProtoMember(11, IsRequired = false, Name=@"MobilePhoneNumber", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string MobilePhoneNumber
        {
          get { return _MobilePhoneNumber; }
          set { _MobilePhoneNumber = value; }
        }
        string _MobileSendToAddress = "";
        [ProtoMember(12, IsRequired = false, Name=@"MobileSendToAddress", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string MobileSendToAddress
        {
          get { return _MobileSendToAddress; }
          set { _MobileSendToAddress = value; }
        }
        /// <summary>
        /// Starts null and, with DefaultValue(null), is left out of the output while null. After a
        /// read it is still null when the input had no tag 13, so callers must check it before
        /// reading Street or the other fields.
        /// </summary>
        AddressData _BusinessAddress = null;
        [ProtoMember(13, IsRequired = false, Name=@"BusinessAddress", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public AddressData BusinessAddress
        {
          get { return _BusinessAddress; }
          set { _BusinessAddress = value; }
        }
        string _BusinessFax = "";
        [ProtoMember(14, IsRequired = false, Name=@"BusinessFax", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string BusinessFax
        {
          get { return _BusinessFax; }
          set { _BusinessFax = value; }
        }
        string _BusinessPhone = "";
        [ProtoMember(15, IsRequired = false, Name=@"BusinessPhone", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string BusinessPhone
        {
          get { return _BusinessPhone; }
          set { _BusinessPhone = value; }
        }
        string _Company = "";
        [ProtoMember(16, IsRequired = false, Name=@"Company", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Company
        {
          get { return _Company; }
          set { _Company = value; }
        }
        string _Department = "";
        [ProtoMember(17, IsRequired = false, Name=@"Department", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Department
        {
          get { return _Department; }
          set { _Department = value; }
        }
        /// <summary>
        /// Defaults to "Default" rather than empty. A contact in that group writes no tag 18 and
        /// reads back as "Default" through this initializer.
        /// </summary>
        string _Group = "Default";
        [ProtoMember(18, IsRequired = false, Name=@"Group", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("Default")]
        public string Group
        {
          get { return _Group; }
          set { _Group = value; }
        }
        AddressData _HomeAddress = null;
        [ProtoMember(19, IsRequired = false, Name=@"HomeAddress", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public AddressData HomeAddress
        {
          get { return _HomeAddress; }
          set { _HomeAddress = value; }
        }
        string _HomePhone = "";
        [ProtoMember(20, IsRequired = false, Name=@"HomePhone", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string HomePhone
        {
          get { return _HomePhone; }
          set { _HomePhone = value; }
        }
        string _JobTitle = "";
        [ProtoMember(21, IsRequired = false, Name=@"JobTitle", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string JobTitle
        {
          get { return _JobTitle; }
          set { _JobTitle = value; }
        }
        string _Notes = "";
        [ProtoMember(22, IsRequired = false, Name=@"Notes", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Notes
        {
          get { return _Notes; }
          set { _Notes = value; }
        }
        string _Pager = "";
        [ProtoMember(23, IsRequired = false, Name=@"Pager", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Pager
        {
          get { return _Pager; }
          set { _Pager = value; }
        }
        /// <summary>
        /// Birthdate and AnniversaryDate are free strings that are not parsed here. They are
        /// separate from the tick-based DateData entries in Dates.
        /// </summary>
        string _Birthdate = "";
        [ProtoMember(24, IsRequired = false, Name=@"Birthdate", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Birthdate
        {
          get { return _Birthdate; }
          set { _Birthdate = value; }
        }
        string _AnniversaryDate = "";
        [ProtoMember(25, IsRequired = false, Name=@"AnniversaryDate", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string AnniversaryDate
        {
          get { return _AnniversaryDate; }
          set { _AnniversaryDate = value; }
        }
        string _UserName = "";
        [ProtoMember(26, IsRequired = false, Name=@"UserName", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string UserName
        {
          get { return _UserName; }
          set { _UserName = value; }
        }
        string _PictureFilename = "";
        [ProtoMember(27, IsRequired = false, Name=@"PictureFilename", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string PictureFilename
        {
          get { return _PictureFilename; }
          set { _PictureFilename = value; }
        }
        string _Nickname = "";
        [ProtoMember(28, IsRequired = false, Name=@"Nickname", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Nickname
        {
          get { return _Nickname; }
          set { _Nickname = value; }
        }
        string _SpouseName = "";
        [ProtoMember(29, IsRequired = false, Name=@"SpouseName", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string SpouseName
        {
          get { return _SpouseName; }
          set { _SpouseName = value; }
        }
        /// <summary>
        /// A get-only list of named custom values. protobuf-net adds deserialized entries to this
        /// existing instance, so merging data into an object that already holds entries appends to
        /// them rather than replacing them.
        /// </summary>
        private readonly List<CustomContactData> _CustomData = new List<CustomContactData>();
        [ProtoMember(30, Name=@"CustomData", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<CustomContactData> CustomData
        {
          get { return _CustomData; }
        }
        string _Website = "";
        [ProtoMember(31, IsRequired = false, Name=@"Website", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string Website
        {
          get { return _Website; }
          set { _Website = value; }
        }
        /// <summary>
        /// Like the address fields, it starts null and is omitted from the output while null.
        /// </summary>
        ItemLinkData _ItemLinks = null;
        [ProtoMember(32, IsRequired = false, Name=@"ItemLinks", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public ItemLinkData ItemLinks
        {
          get { return _ItemLinks; }
          set { _ItemLinks = value; }
        }
        /// <summary>
        /// UID, SequenceNumber and TimeStampTicks are plain values that this class never assigns,
        /// increments or compares. Any code that relies on them must keep them current itself.
        /// </summary>
        string _UID = "";
        [ProtoMember(33, IsRequired = false, Name=@"UID", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string UID
        {
          get { return _UID; }
          set { _UID = value; }
        }
        long _SequenceNumber = (long)0L;
        /// <summary>
        /// TwosComplement writes the long as a plain varint. The default 0 is skipped, small
        /// positive numbers take one or a few bytes, and any negative value takes ten.
        /// </summary>
        [ProtoMember(34, IsRequired = false, Name=@"SequenceNumber", DataFormat = ProtoBuf.DataFormat.TwosComplement), DefaultValue((long)0)]
        public long SequenceNumber
        {
          get { return _SequenceNumber; }
          set { _SequenceNumber = value; }
        }
        /// <summary>
        /// FileLinks and Categories are repeated strings with no duplicate check. Adding "Work"
        /// twice writes it twice and reads back two entries.
        /// </summary>
        private readonly List<string> _FileLinks = new List<string>();
        [ProtoMember(35, Name=@"FileLinks", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> FileLinks
        {
          get { return _FileLinks; }
        }
        private readonly List<string> _Categories = new List<string>();
        [ProtoMember(36, Name=@"Categories", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<string> Categories
        {
          get { return _Categories; }
        }
        /// <summary>
        /// These flags default to false and so are written only when true. A contact with Deleted
        /// set is still a complete record that serializes all its other fields.
        /// </summary>
        bool _Private = false;
        [ProtoMember(37, IsRequired = false, Name=@"Private", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool Private
        {
          get { return _Private; }
          set { _Private = value; }
        }
        /// <summary>
        /// Uses the same encoding as SequenceNumber. A value of 0 means no time stamp was set and
        /// is not written.
        /// </summary>
        long _TimeStampTicks = (long)0L;
        [ProtoMember(38, IsRequired = false, Name=@"TimeStampTicks", DataFormat = ProtoBuf.DataFormat.TwosComplement), DefaultValue((long)0)]
        public long TimeStampTicks
        {
          get { return _TimeStampTicks; }
          set { _TimeStampTicks = value; }
        }
        bool _Deleted = false;
        [ProtoMember(39, IsRequired = false, Name=@"Deleted", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool Deleted
        {
          get { return _Deleted; }
          set { _Deleted = value; }
        }
        /// <summary>
        /// EmailAddresses, PhoneNumbers, MailingAddresses, Dates and Urls each hold typed entries,
        /// and each entry class sets its own default Type string. An empty list writes nothing for
        /// its tag.
        /// </summary>
        private readonly List<EmailAddressData> _EmailAddresses = new List<EmailAddressData>();
        [ProtoMember(40, Name=@"EmailAddresses", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<EmailAddressData> EmailAddresses
        {
          get { return _EmailAddresses; }
        }
        private readonly List<PhoneNumberData> _PhoneNumbers = new List<PhoneNumberData>();
        [ProtoMember(41, Name=@"PhoneNumbers", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<PhoneNumberData> PhoneNumbers
        {
          get { return _PhoneNumbers; }
        }
        /// <summary>
        /// Uses the same AddressData type as BusinessAddress and HomeAddress, but its entries are
        /// separate objects. An address here is reached through those two properties only if a
        /// caller assigns the same instance to them.
        /// </summary>
        private readonly List<AddressData> _MailingAddresses = new List<AddressData>();
        [ProtoMember(42, Name=@"MailingAddresses", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<AddressData> MailingAddresses
        {
          get { return _MailingAddresses; }
        }
        private readonly List<DateData> _Dates = new List<DateData>();
        [ProtoMember(43, Name=@"Dates", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<DateData> Dates
        {
          get { return _Dates; }
        }
        private readonly List<UrlData> _Urls = new List<UrlData>();
        [ProtoMember(44, Name=@"Urls", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<UrlData> Urls
        {
          get { return _Urls; }
        }
        /// <summary>
        /// Empty by default, and then not written. The identifier text is kept without validation.
        /// </summary>
        string _GoogleId = "";
        [ProtoMember(45, IsRequired = false, Name=@"GoogleId", DataFormat = ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string GoogleId
        {
          get { return _GoogleId; }
          set { _GoogleId = value; }
        }
        /// <summary>
        /// Stores fields whose tags this class does not declare. The store is created on the first
        /// request made with createIfMissing true, so data written with extra tags survives a read
        /// and a write.
        /// </summary>
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
