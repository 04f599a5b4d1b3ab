using System;
using System.IO;
using System.Linq;

namespace ApplicationSuiteLibrary
{
	/// <summary>
	/// Interface that defines the required methods for a message (Query/Response frame) to be used
	///  within this system.
	///
	/// The message performs the following functions:
	///     Create a message object from a byte array
	///     Extract a message object to a byte array
	/// </summary>
	public interface iBaseMessage
	{
		#region Properties

		/// <summary>
		/// Message identifier. Factories are registered under a 64-bit key, so this may be only
		/// part of it.
		/// </summary>
		uint Id
		{
			get;
			set;
		}

		int MessageBodyLength
		{
			get;
			set;
		}

		DateTime MessageTime
		{
			get;
			set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Serializes into ms and returns an int, taken as the count written.
		/// </summary>
		int MakeMessage( MemoryStream ms );
		byte[] MakeSerialMessage( MemoryStream ms );
		/// <summary>
		/// Parses from serialData starting at offset and returns an int position or count.
		/// </summary>
		int ReadMessage( byte[] serialData, int offset );

		/// <summary>
		/// Messages to send back in reply to this one. This may be empty.
		/// </summary>
		iBaseMessage[] Response();
		String ToString();

		#endregion
	}
}
