/*
 * Records, as a protobuf-net message, which event root identifiers and event identifiers were
 * updated and which event identifiers were deleted, each as a repeated string field.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	[Serializable]
	[ProtoContract(Name = @"SyncState")]
	public class SyncState : IExtensible
	{
		/// <summary>
		/// The lists are read-only and created with the object, so they are never null.
		/// Protobuf-net fills them in place on deserialization, appending to whatever they already
		/// hold, and an empty list writes nothing.
		/// </summary>
		private readonly System.Collections.Generic.List<string> _UpdatedEventRootIds = new System.Collections.Generic.List<string>();
		[ProtoMember(1, Name = @"UpdatedEventRootIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> UpdatedEventRootIds
		{
			get { return _UpdatedEventRootIds; }
		}
		private readonly System.Collections.Generic.List<string> _UpdatedEventIds = new System.Collections.Generic.List<string>();
		[ProtoMember(2, Name = @"UpdatedEventIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> UpdatedEventIds
		{
			get { return _UpdatedEventIds; }
		}
		private readonly System.Collections.Generic.List<string> _DeletedEventIds = new System.Collections.Generic.List<string>();
		[ProtoMember(3, Name = @"DeletedEventIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<string> DeletedEventIds
		{
			get { return _DeletedEventIds; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
