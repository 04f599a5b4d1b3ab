/*
 * Base for conformance commands: it writes and reads the two-byte header, registers itself as the
 * factory for its key, and builds new instances of its runtime type from received bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationSuiteLibrary;
using System.IO;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
	public class ConformanceCommandBaseMessage : ConformanceCommandMessageHeader, iBaseMessage, iMessageFactory
	{
		public ConformanceCommandBaseMessage()
		{
		}

		public ConformanceCommandBaseMessage(ConformanceCommandId id)
		{
			Id = (byte) id;
		}

		public ConformanceCommandBaseMessage( byte[] serialData, int offset)
		{
			ReadMessage(serialData, offset);
		}

		public ConformanceCommandBaseMessage(byte[] serialData, ref int offset)
		{
			// Moves the caller's offset to the byte just after the header.
			offset = ReadMessage(serialData, offset);
		}

		#region IValidatedMessage Members

		public virtual int MakeMessage(MemoryStream ms)
		{
			MakeHeader(ms);

			// MakeHeader has written the length byte and the Id byte, and set LastSentId; the 2
			// counts those header bytes.
			return 2;
		}

		public byte[] MakeSerialMessage(MemoryStream ms)
		{
			return  ms.ToArray();
		}

		public virtual int ReadMessage(byte[] serialData, int offset)
		{
			return ReadHeader(serialData, offset);
		}
		#endregion

        #region iMessageFactory Members

        public iBaseMessage[] Response()
        {
            throw new NotImplementedException();
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // The key is ExtendedId, so it includes the Id and the length held at the time of the
            // call.
            KeyValuePair<ulong, iMessageFactory> sent = new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this);

            return new KeyValuePair<ulong, iMessageFactory>[] { sent };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Calls the runtime type's public (byte[], int) constructor; a registered subclass
            // without one makes Activator throw MissingMethodException.
            return (iBaseMessage)Activator.CreateInstance(GetType(), serialData, offset);
        }

        #endregion

        public override string ToString()
		{	   
			string str = String.Format("Conformance Command: {0}\r", ApplicationSuiteLibrary.Print.Enum((ConformanceCommandId)Id));
			return str;
        }

	}
}
