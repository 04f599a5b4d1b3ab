/*
 * Decodes data-transfer messages for the message registry. RegisterMessage hands out three keys
 * that route to this factory: this instance's Id and the G3 and PRIME sniffer ids, each shifted
 * into the upper 32 bits with zero low bits. CreateMessage reads the header, then chooses the
 * concrete message class from the header id, the static BaseMessage.PLC_Type, the static
 * DataTransferMode and fields of the header or body. The chosen class parses again from the
 * original offset. Because DataTransferMode is static and changes how the same bytes decode, it
 * should be set before messages arrive.
 */
using System;
using System.Collections.Generic;
using PLC_Message_Library;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    public class Data_Transfer : iMessageFactory
    {
        /// <summary>
        /// Static, so one mode applies to every instance.
        /// </summary>
        static DataTransferMode dataMode;
        public static DataTransferMode DataTransferMode { get { return Data_Transfer.dataMode; } set { Data_Transfer.dataMode = value; } }

        uint id;
        public uint Id { get { return id; } set { id = value; } }
        /// <summary>
        /// Id is read when RegisterMessage runs, so it must be set before registration; left at 0
        /// it registers key 0.
        /// </summary>
        public Data_Transfer() { Id = 0; }

        #region iMessageFactory Members

        /// <summary>
        /// Keys place the message id in the upper 32 bits; for example, Id 5 gives key
        /// 0x0000000500000000.
        /// </summary>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Data Transfer Indication
            UInt64 k = ((ulong)Id << 32);
            KeyValuePair<UInt64, iMessageFactory> di1 = new KeyValuePair<UInt64, iMessageFactory>(k, this);

            // The two sniffer ids are registered in addition to Id so the sniffer indications
            // reach this factory too.
            UInt64 k2 = ((ulong)HostMessageId.G3_Sniffer_Data << 32) | (0UL);
            KeyValuePair<UInt64, iMessageFactory> di2 = new KeyValuePair<UInt64, iMessageFactory>(k2, this);

            UInt64 k3 = ((ulong)HostMessageId.PRIME_Sniffer_Data << 32) | (0UL);
            KeyValuePair<UInt64, iMessageFactory> di3 = new KeyValuePair<UInt64, iMessageFactory>(k3, this);

            return new KeyValuePair<ulong, iMessageFactory>[] { di1, di2, di3 };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            iBaseMessage msg = null;
            PLC_MessageHeader header = new PLC_MessageHeader();
            // newOffset points past the header and is only used to peek at body fields; the
            // message constructors receive the original offset because they read the header
            // themselves.
            int newOffset = header.ReadHeader(serialData, offset);

            if (header.Id == (uint)HostMessageId.G3_Sniffer_Data)
                msg = new Data_Transfer_Indication_G3_Sniffer(serialData, offset);
            else if (header.Id == (uint)HostMessageId.PRIME_Sniffer_Data)
                msg = new Data_Transfer_Indication_PRIME_Sniffer(serialData, offset);
            else if (BaseMessage.PLC_Type == DeviceType.LITE)
            {
                // The push-mode word sits 4 bytes into the body.
                PRIME_PushMode m = (PRIME_PushMode)(BitConverter.ToUInt16(serialData, newOffset + 4));
                if (m == PRIME_PushMode.DataTransferConfirm) 
                    msg = new Data_Transfer_Confirm_LITE(serialData, offset);
                else 
                    msg = new Data_Transfer_LITE(serialData, offset);
            }
            else
            {
                if (DataTransferMode == DataTransferMode.Push_Mode_PRIME)
                {
                    PRIME_PushMode m = (PRIME_PushMode)(BitConverter.ToUInt16(serialData, newOffset + 4));
                    // A push-mode value other than these three leaves msg null.
                    if (m == PRIME_PushMode.DataTransferRequest) 
                        msg = new Data_Transfer_Request_PRIME(serialData, offset);
                    else if (m == PRIME_PushMode.DataTransferConfirm) 
                        msg = new Data_Transfer_Confirm_PRIME(serialData, offset);
                    else if (m == PRIME_PushMode.DataTransferIndication) 
                        msg = new Data_Transfer_Indication_PRIME(serialData, offset);
                }
                else if (DataTransferMode == DataTransferMode.Push_Mode_G3)
                {
                    // An 8-byte body marks a confirm; otherwise the byte 10 past offset chooses
                    // between the plain G3 classes (0x60) and the DC manager classes.
                    if (header.MessageBodyLength == 8) 
                        msg = new Data_Transfer_Confirm_G3(serialData, offset);
                    else if (serialData[offset + 10] == 0x60)
                    {
                        // Origin decides direction: messages from the host system are requests,
                        // all others are indications.
                        if (header.Origin == Origin.HostSystem_DTE) 
                            msg = new Data_Transfer_Request_G3(serialData, offset);
                        else 
                            msg = new Data_Transfer_Indication_G3(serialData, offset);
                    }
                    else
                    {
                        if (header.Origin == Origin.HostSystem_DTE) 
                            msg = new Data_Transfer_Request_G3_DC_Manager(serialData, offset);
                        else 
                            msg = new Data_Transfer_Indication_G3_DC_Manager(serialData, offset);
                    }
                }
                else if (DataTransferMode == DataTransferMode.G3_Test_Mode)
                {
                    // Same confirm test as G3 push mode; otherwise origin chooses between the test
                    // request and indication.
                    if (header.MessageBodyLength == 8) 
                        msg = new Data_Transfer_Confirm_G3(serialData, offset);
                    else  if (header.Origin == Origin.HostSystem_DTE) 
                        msg = new Data_Transfer_Request_Test(serialData, offset);
                    else 
                        msg = new Data_Transfer_Indication_Test(serialData, offset);
                }
                else if (DataTransferMode == DataTransferMode.MAC)
                {
                     // Host messages are requests; of the rest, a 6-byte body is a reply and
                     // anything else an indication.
                     if (header.Origin == Origin.HostSystem_DTE) 
                        msg = new Data_Transfer_Request_MAC(serialData, offset);
                    else if (header.MessageBodyLength == 6) 
                        msg = new Data_Transfer_Reply_MAC_Mode(serialData, offset);
                    else 
                        msg = new Data_Transfer_Indication_MAC(serialData, offset);
                }
                else if (DataTransferMode == DataTransferMode.Channel_Analyzer)
                {
                   // Only PLC-origin messages are analyzer indications; any other origin decodes
                   // as a Status_Reply.
                   if (header.Origin == Origin.PLC) 
                        msg = new Data_Transfer_Indication_Channel_Analyzer(serialData, offset);
                   else 
                        msg = new Status_Reply(serialData, offset);
                }
            }
            // Null when no branch matches, such as a mode value none of the branches test.
            return msg;
        }

        #endregion
    }
}
