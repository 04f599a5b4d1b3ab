/*
 * Holds the PRIME request to read a PIB attribute and its status-only response. The request body
 * is one Request_PIB TLV whose value nests a PIB_Id TLV and, only when the EUI is exactly six
 * bytes long, an EUI TLV. ReadBody undoes the same nesting through the TLV dictionary lookups. The
 * response carries a single Status TLV. Both classes are built from raw data by CreateMessage, and
 * the request registers itself as a factory under its ExtendedId.
 */
namespace CalraVan.Messages {
	using System.IO;
	using System.Collections.Generic;
	using ApplicationSuiteLibrary;
	using PLC_Attributes;
	using Common;
	
	[MessageAttribute("DC", "Host", new string[]{"PRIME"})]
	[MiddleWareAttribute(MiddlewareDevices.Serial, MessageType.Request, 0x1117)]
	public class PRIME_RequestPIB : BaseMessage {
		#region Properties
		[MessageData]
		public ByteArray EUI { get; set; }
        
		[MessageData]
		public ushort PIB_Id { get; set; }

		#endregion
		
		#region Constructors
		
		// An empty EUI means MakeBody leaves the EUI TLV out unless a six-byte EUI is assigned.
		public PRIME_RequestPIB()
		{
			Id = 89;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
			MessageFlag.DC_Standard = DC_Standard.PRIME;
			EUI = new ByteArray(0);
		}
		
		// EUI is set before parsing because ReadBody overwrites it only when the data holds an EUI
		// TLV.
		public PRIME_RequestPIB(byte[] serialData, int offset) {
			EUI = new ByteArray(0);
			ReadMessage(serialData, offset);
		}

		#endregion
		
        //Body Format: <Request_Id><Request_Length><Request_Value>
		public override byte[] MakeBody()
		{		
            //Create the PIB_ID TLV
            TLV PIB_Id_TLV = new TLV(TLV_Id.PIB_Id, sizeof(ushort), LengthFlag.Short);
            PIB_Id_TLV.UINT16 = PIB_Id;
			MemoryStream requestData = new MemoryStream();
			PIB_Id_TLV.MakeTLV(requestData);

            //Create the EUI TLV
			if(EUI.Length == 6) {
                TLV EUI_TLV = new TLV(TLV_Id.EUI, 6, LengthFlag.Short);
                EUI_TLV.Value = EUI.Data;
                EUI_TLV.MakeTLV(requestData);
			}

            //Create the Request TLV containing the PIB_Id and EUI
            TLV requestTLV = new TLV(TLV_Id.Request_PIB, (ushort)requestData.Length, LengthFlag.Short);
            requestTLV.Value = requestData.ToArray();

            MemoryStream body = new MemoryStream();
            requestTLV.MakeTLV(body);

            return body.ToArray();

		}
		
        public override int ReadBody(byte[] serialData, int offset) {

            TLV tlv = new TLV(serialData, ref offset, LengthFlag.Short);
            // Indexes the nested TLVs of the outer value so they can be looked up by id.
            Read_TLV(tlv.Value, 0);

            // EUI is optional, matching MakeBody, while the PIB_Id lookup below runs
            // unconditionally.
            if (Exists(TLV_Id.EUI))
            {
                tlv = GetTLV(TLV_Id.EUI);
                EUI = (ByteArray)tlv.Value;
            }

            tlv = GetTLV(TLV_Id.PIB_Id);
            PIB_Id = tlv.UINT16;

			return offset;
		}		
		
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage() {
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this) };
        }
		
        public override iBaseMessage CreateMessage(byte[] serialData, int offset) {
            return new PRIME_RequestPIB(serialData, offset);
        }

	}

    /// <summary>
    /// The response to PRIME_RequestPIB shares message id 89 but is marked concentrator-to-client
    /// and solicited.
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.Serial, MessageType.Response, 0x2117)]
    public class PRIME_RequestPIBResponse : SimpleMessage
    {
        #region Properties
        [MessageData]
        private ushort Status { get; set; }
        #endregion

        #region Constructors
        public PRIME_RequestPIBResponse() {
            Id = 89;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }
        #endregion
        
        public override byte[] MakeBody()
        {
            TLV cmdTlv = new TLV(TLV_Id.Status, 2, LengthFlag.Short);
            cmdTlv.UINT16 = Status;

            MemoryStream MS = new MemoryStream();

            cmdTlv.MakeTLV(MS);

            return MS.ToArray();

        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV id is not checked; the single TLV's value is taken as the status.
            TLV tlv = new TLV(serialData, ref offset, LengthFlag.Short);
            Status = tlv.UINT16;

            return offset;
        }

        public PRIME_RequestPIBResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestPIBResponse(serialData, offset);
        }
    }



}
