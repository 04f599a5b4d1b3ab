/*
 * Factories register under 64-bit keys and build messages from serial bytes at an offset.
 */
using System;
using System.Collections.Generic;

namespace ApplicationSuiteLibrary
{
	public interface iMessageFactory
	{
		KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage();
		iBaseMessage CreateMessage( byte[] serialData, int offset );

		UInt32 Id
		{
			get;
			set;
		}
	}
}
