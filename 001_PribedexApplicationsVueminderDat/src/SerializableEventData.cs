using System;
using System.IO;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Pribedex.Applications.Vueminder.Data
{
	/// <summary>
	/// Wraps event data so that it can be serialized through ISerializable.
	/// </summary>
	[Serializable]
	public class SerializableEventData : ISerializable
	{
		#region Members

		private EventData m_data;

		#endregion

		#region Properties

		public EventData Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		#endregion

		#region Construction / Destruction

		public SerializableEventData( EventData data )
		{
			m_data = data;
		}

		/// <summary>
		/// This function handles the Deserialization for the object.
		/// </summary>
		public SerializableEventData( SerializationInfo info, StreamingContext context )
		{
			// The event is stored as one protobuf byte array under the key "EventData"; this name
			// must match the one written in GetObjectData or deserialization fails.
			byte[] bytes = (byte[])info.GetValue("EventData", typeof(byte[]));
			
			using (MemoryStream msInput = new MemoryStream(bytes) )
			{
				// The event is rebuilt with protobuf-net from those bytes rather than field by
				// field, so the binary layout of EventData decides compatibility.
				m_data = Serializer.Deserialize<EventData>(msInput);
				msInput.Close();
			}

		}

		#endregion

		#region ISerializable Interface Methods

		/// <summary>
		/// This function Serializes the object
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			using (MemoryStream msOutput = new MemoryStream())
			{
				// Writes the protobuf form into memory first, because SerializationInfo needs the
				// finished byte array.
				Serializer.Serialize(msOutput, m_data);
				info.AddValue("EventData", msOutput.ToArray());
				msOutput.Close();
			}
		}

		#endregion



	}
}
