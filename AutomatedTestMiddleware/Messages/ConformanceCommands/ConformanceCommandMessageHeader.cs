/*
 * Two-byte command header: a length byte, then an Id byte. Writing a header records its Id in a
 * static that every instance shares, and the response header reads it back because a reply carries
 * no Id. The setter refuses a new nonzero Id until the previous one has been cleared to 0, so
 * commands and responses must alternate.
 */
using System;
using System.IO;

using ApplicationSuiteLibrary;


namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
	public class ConformanceCommandMessageHeader : iMessageHeader
	{
		static private UInt32 _StaticId=0;
		static public UInt32 LastSentId
		{
			get {return _StaticId;}
			set 
			{ 
				// Setting 0 always succeeds; a second nonzero value before a clear throws
				// InvalidMessageException.
				if ( value != 0 && _StaticId != 0)
				{
                    throw new InvalidMessageException("Static Id has not been cleared by a conformance command reponse.");
				}

				_StaticId = value;
			}
		}

		private DateTime _MessageTime;
		private UInt32	_Id;
		private byte	_MessageLength;

		#region IValidatedMessage Members
		public DateTime MessageTime
		{
			get { return _MessageTime; }
			set { _MessageTime = value; }
		}

		[PLC_Attributes.MessageDataAttribute]
		public UInt32 Id
		{
			get { return _Id; }
			set { _Id = (byte) value; }
		}

		public UInt64 ExtendedId
		{
			get
			{
				// Example: Id 5 with length 1 gives (5 + 0x4000) * 0x100000000 + 1 =
				// 0x0000400500000001; Id holds one byte, so the high half stays within 0x4000 to
				// 0x40FF.
				UInt64 mid = (UInt64)Id + 0x4000;
				mid *= 0x100000000;
				
				//we append the message length in the low bytes
				UInt64 id = mid + (UInt32)TotalMessageLength;

				return id;
			}
		}

		public int HeaderLength
		{
			get
			{
				return 2;
			}
		}

		public int MessageBodyLength
		{
			get
			{
				// _MessageLength counts the Id byte and the body but not itself, so the default of
				// 1 means an empty body.
				return _MessageLength-1;
			}
			set
			{
				_MessageLength =  (byte) (value+1);
			}
		}

		public int TotalMessageLength
		{
			get
			{
				return _MessageLength;
			}
			set
			{
				_MessageLength = (byte) value;
			}
		}

		public int MakeHeader(System.IO.MemoryStream ms)
		{

            LastSentId = _Id;
 
            ms.WriteByte(_MessageLength);
            ms.WriteByte((byte)_Id);

			return 2;
		}

		public int ReadHeader(byte[] serialData, int offset)
		{
			_MessageLength = serialData[offset++];
            _Id = serialData[offset++];

			return offset;
		}

		public int AdjustForOddBytes()
		{
			return 0;
		}

		public ConformanceCommandMessageHeader()
		{
			_MessageTime = System.DateTime.Now;
			_Id = 0;
			_MessageLength = 0x01;
		}

		#endregion


		#region IValidatedMessage Members

		public bool IsVariableLength
		{
			get { return false; }
		}

		#endregion

		#region iMessageHeader Members

        public iMessageHeader Reset()
        {
            return this;
        }

        #endregion
    }
}
