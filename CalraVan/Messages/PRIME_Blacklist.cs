/*
 * Defines the PRIME blacklist exchange: a host request with Id 88 and no fields of its own, and
 * the device reply. The reply inherits that Id and decodes a list of EUI entries from a single TLV
 * in the body.
 */
namespace CalraVan.Messages
{
	using System.Collections.Generic;
	using CalraVan.Messages.PRIME_Messages;
	using ApplicationSuiteLibrary;
	using Common;
	using Enums;
	using PLC_Attributes;
	using PLC_Message_Library;

    [MiddleWare(MiddlewareDevices.TI_PRIME_MAC_Generic, MessageType.Request, 4373)]
    [Message("DC", "Host", "PRIME")]
    public class PRIME_RequestBlackList : SimpleMessage
    {
        public PRIME_RequestBlackList()
        {
            Id = 88;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
        }

        public PRIME_RequestBlackList(byte[] serialData, int offset)
            : base(serialData, offset)
        { }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestBlackList(serialData, offset);
        }
    }

	[MiddleWare(MiddlewareDevices.TI_PRIME_MAC_Generic, MessageType.Response, 8469)]
	[Message("DC", "Device", "PRIME")]
	public class PRIME_ReceiveBlackList : PRIME_RequestBlackList
	{
		[MessageData]
		public List<PRIME_EUI_Info> _EUIList
		{
			get;
			set;
		}

		/// <summary>
		/// The request constructor runs first; the flag is then cleared and refilled so that the
		/// reply is marked solicited and DC-to-client.
		/// </summary>
		public PRIME_ReceiveBlackList()
			:base()
		{
			MessageFlag.Flag = 0;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
			_EUIList = new List<PRIME_EUI_Info>();
		}

		/// <summary>
		/// The parameterless request constructor still runs implicitly. The list must exist before
		/// ReadMessage, because ReadBody locks on it and locking on null throws.
		/// </summary>
		public PRIME_ReceiveBlackList(byte[] data, int offset)
		{
			_EUIList = new List<PRIME_EUI_Info>();
			ReadMessage(data, offset);
		}

		public override byte[] MakeBody()
		{
			return new byte[0];
		}

		public override int ReadMessage(byte[] data, int offset)
		{
			return base.ReadMessage(data, offset);
		}

		public override int ReadBody(byte[] serialData, int offset)
		{
			lock(_EUIList)
			{
				this._EUIList = new List<PRIME_EUI_Info>();
			}
			// With an empty body the list stays empty and the offset is returned unchanged;
			// otherwise one short-length TLV is read, and the offset advances past it.
			if (MessageBodyLength > 0)
			{
				TLV _tlvList = new TLV(serialData, ref offset, LengthFlag.Short);
				int index = 0;
				// Each PRIME_EUI_Info constructor moves index past the entry it decodes, and the
				// loop ends once index reaches the TLV value length.
				while (index < _tlvList.Value.Length)
				{
					PRIME_EUI_Info euiInfo = new PRIME_EUI_Info(_tlvList.Value, ref index);
					lock(_EUIList)
					{
						this._EUIList.Add(euiInfo);
					}
				}
			}
			return offset;
		}

		public override iBaseMessage CreateMessage(byte[] serialData, int offset)
		{
			return new PRIME_ReceiveBlackList(serialData, offset);
		}
	}
}
