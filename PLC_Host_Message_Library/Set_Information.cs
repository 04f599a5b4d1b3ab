/*
 * Decodes and encodes the host Set Information indication, whose body after the common header is a
 * 16-bit TLV type followed by a 16-bit information length, both in BitConverter's machine byte
 * order. RegisterMessage hands a registry two factories keyed by the message id, one for this
 * class and one for the Status_Reply answer. On receipt, CreateMessage first parses the buffer as
 * a plain Set_Information just to learn the TLV type. It then parses the same buffer again, from
 * the same offset, as the specific Set_* message chosen by that type and, for G3 PHY TX, by the
 * global PLC device type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
namespace PLC_Host_Message_Library
{
    public class Set_Information : HostBaseMessage, iMessageFactory
    {
        private Set_Info_TLV_Id _Type;
        private UInt16 _InformationLength;

        [MessageData(ReadOnly = true)]
        public Set_Info_TLV_Id Type
        {
            get
            {
                return _Type;
            }

            set
            {
                _Type = value;
            }
        }

        [MessageData(ReadOnly = true)]
        public UInt16 InformationLength
        {
            get
            {
                return _InformationLength;
            }

            set
            {
                _InformationLength = value;
            }
        }

        /// <summary>
        /// Fixes the identity used by RegisterMessage and Response: a host-originated Set_Info_Ind
        /// that expects no reply flag.
        /// </summary>
        public Set_Information()
            : base()
        {
            Id = (UInt32)Message_Type.Set_Info_Ind;
            Origin = PLC_Message_Library.Origin.Host;
            Reply = PLC_Message_Library.Reply.No;
        }

        /// <summary>
        /// Chains to this() first so Id, Origin and Reply are already set before the header is
        /// parsed.
        /// </summary>
        public Set_Information(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// The base call consumes the common header and returns the offset just past it; the four
        /// body bytes follow. Example: if the base returns 10, Type comes from bytes 10-11, the
        /// length from 12-13, and 14 is returned. BitConverter throws if fewer than two bytes
        /// remain at either read.
        /// </summary>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            Type = (Set_Info_TLV_Id)BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            InformationLength = BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            return offset;
        }

        /// <summary>
        /// Answers with a single Status_Reply carrying this message's Id and Success, whatever the
        /// Type or length received.
        /// </summary>
        public override iBaseMessage[] Response()
        {
            iBaseMessage[] ret = new iBaseMessage[1];
            Status_Reply sts = new Status_Reply(Id);

            sts.Status = PLC_Message_Library.StatusCode.Success;
            ret[0] = sts;
            return ret;
        }

        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();

            str.Append("Set Information: Request:\r");
            str.AppendFormat("     Type:\t\t{0}\r", ApplicationSuiteLibrary.Print.Enum(Type));
            str.AppendFormat("     Length:\t{0}", InformationLength);
            return str.ToString();
        }

        /// <summary>
        /// Only the body is written, into messageStream. The return value is the total of both
        /// streams, so it includes whatever headerStream already holds. Any write failure is
        /// rethrown as InvalidMessageException carrying the id and MessageBodyLength.
        /// </summary>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                int HeaderLength = 0;

                messageStream.Write(BitConverter.GetBytes((UInt16)Type), 0, 2);
                HeaderLength += 2;
                messageStream.Write(BitConverter.GetBytes(InformationLength), 0, 2);
                HeaderLength += 2;
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + ApplicationSuiteLibrary.Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return (int)(headerStream.Length + messageStream.Length);
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Keys put the message id in the upper 32 bits. This factory uses a low part of 0 and
            // the status reply uses 6. For example, Id 0x12 gives 0x1200000000 and 0x1200000006.
            ulong id = (ulong)Id << 32;
            ulong id2 = ((ulong)Id << 32) + 6;
            KeyValuePair<ulong, iMessageFactory> pair = new KeyValuePair<ulong, iMessageFactory>(id, this);
            KeyValuePair<ulong, iMessageFactory> pair2 = new KeyValuePair<ulong, iMessageFactory>(id2, new Status_Reply(Id));
            KeyValuePair<ulong, iMessageFactory>[] ret = new KeyValuePair<ulong, iMessageFactory>[] { pair, pair2 };

            return ret;
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            Set_Information tlv = new Set_Information(serialData, offset);
            PLC_Message_Library.BaseMessage msg = null;
            // G3_PHY_TX is split by device: PL360 and P19012 each get their own parser. For any
            // other PLC_Type this branch is not taken, no later branch matches, and the final
            // throw fires.
            if (tlv.Type == Set_Info_TLV_Id.G3_PHY_TX && PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.PL360)
            {
                msg = new Set_G3_PHY_TX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.G3_PHY_TX && PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.P19012)
            {
                msg = new Set_P19012_PHY_TX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.G3_PHY_RX)
            {
                msg = new Set_G3_PHY_RX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.PRIME_PHY_RX)
            {
                msg = new Set_PRIME_PHY_RX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.PRIME_PHY_TX)
            {
                msg = new Set_PRIME_PHY_TX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.Analyzer_RX_Parameters)
            {
                msg = new Set_Analyzer_RX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.Analyzer_TX_Parameters)
            {
                msg = new Set_Analyzer_TX_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.Vendor_Product_Id)
            {
                msg = new Set_Vendor_Product_Id(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.G3_PHY_RX_Test)
            {
                msg = new Set_G3_PHY_RX_Test_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.G3_PHY_TX_Test)
            {
                msg = new Set_G3_PHY_TX_Test_Parameters(serialData, offset);
            }
            else if (tlv.Type == Set_Info_TLV_Id.TX_PHY_Attenuation_Gain)
            {
                msg = new Set_PHY_AttenuationGain_TX_Parameters(serialData, offset);
            }
            else
            {
                // Unknown types throw instead of returning null, so callers never receive a null
                // message from here.
                throw new InvalidMessageException("Invalid Set Parameter message type: " + tlv.Type.ToString());
            }

            return msg;
        }
    }
}
