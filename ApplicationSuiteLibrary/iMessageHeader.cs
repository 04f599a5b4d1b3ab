/*
 * Contract for a message header: it writes itself to a stream, parses from bytes at an offset,
 * reports header, body and total lengths, and can be reset.
 */
using System;
using System.IO;

namespace ApplicationSuiteLibrary
{
	public interface iMessageHeader
	{
		DateTime MessageTime
		{
			get;
			set;
		}

		UInt32 Id
		{
			get;
			set;
		}

		UInt64 ExtendedId
		{
			get;
		}

		int HeaderLength
		{
			get;
		}

		int MessageBodyLength
		{
			get;
			set;
		}

		int TotalMessageLength
		{
			get;
		}

		int MakeHeader( MemoryStream ms );
		int ReadHeader( byte[] serialData, int offset );
		int AdjustForOddBytes();
		Boolean IsVariableLength
		{
			get;
		}
		iMessageHeader Reset();
	}
}
