/*
 * Protobuf contract holding a list of calendar data entries and a subscription code, and keeping
 * unknown fields in an extension object.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pribedex.PrintableCal.Data {

	[ProtoContract(Name = "Calendars")]
	[System.Serializable]
	public class Calendars : IExtensible {
		public Calendars() {
		}

		/// <summary>
		/// There is no setter, so deserialization adds entries to this same list.
		/// </summary>
		private readonly List<CalendarData> _Data = new List<CalendarData>();
		private string _SubscriptionCode = "";
		private IExtension extensionObject;

		[ProtoMember(6, Name = @"Data", DataFormat = DataFormat.Default)]
		public List<CalendarData> Data {
			get { return _Data; }
		}

		[ProtoMember(7, IsRequired = false, Name = @"SubscriptionCode", DataFormat = DataFormat.Default), DefaultValue("")]
		public string SubscriptionCode {
			get { return _SubscriptionCode; }
			set { _SubscriptionCode = value; }
		}

		/// <summary>
		/// Creates the extension store only when createIfMissing is true, so unrecognized fields
		/// can survive a read-then-write round trip.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing) {
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
