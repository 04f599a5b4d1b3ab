/*
 * Internal contract for a named, owned queue that accepts messages as objects, arrays or raw bytes
 * and hands them out as bytes.
 */
using System;

namespace ApplicationSuiteLibrary
{
	interface iMessageQueue
	{
		iMessageHeader MessageHeader
		{
			get;
			set;
		}

		Object Owner
		{
			get;
			set;
		}

		String Name
		{
			get;
			set;
		}

		void FlushQueue();

		int MessageCount
		{
			get;
		}

		byte[] GetMessage();
		int QueueMessage( iBaseMessage msg );
		int QueueMessage( iBaseMessage[] msgArray );
		int QueueMessage( byte[] message );
	}
}
