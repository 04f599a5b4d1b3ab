/*
 * Decodes and encodes the G3 PHY receive-parameter reply that follows the Get_Info_Response part.
 * That part is followed by one reserved byte, one control byte of flags, a 2-byte gain and a tone
 * mask. ReadMessage lets the base class consume its part first, then maps control bits 0x01, 0x04,
 * 0x08 and 0x40 to the AGC, BLI, COH and band settings; MakeMessage rebuilds the same byte from
 * those settings. The tone mask's size is taken as TLV_Length minus the 4 fixed bytes. ToString
 * shows the band only for some device types and firmware levels.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", new string[] { "G3","P1901.2" })]
    [MiddleWareAttribute(PLC_Attributes.MessageType.Get_Reply, 0x2002,
              new MiddlewareDevices[] { MiddlewareDevices.MW3004, MiddlewareDevices.MW3005, MiddlewareDevices.MW3007 })]
    public class Get_G3_PHY_RX_Parameters : Get_Info_Response
    {
        private byte Reserved;
        [MessageData]
        public AGC AGC { get; set; }
        [MessageData]
        public BlockLevelInterLeaver BLI { get; set; }
        [MessageData]
        public CoherentModulation COH { get; set; }
        [MessageData]
        public BandSelection BandSelection { get; set; }
        [MessageData]
        public RX_GAIN Gain { get; set; }
        [MessageData]
        public ToneMask ToneMask { get; set; }

        // The default ToneMask fixes the lengths: TLV_Length is the 4 fixed bytes plus the mask,
        // and MessageBodyLength is 8 more than that.
        public Get_G3_PHY_RX_Parameters()
        {
            ToneMask = new ToneMask();
            Type = Get_Info_TLV_Id.G3_PHY_RX;
            MessageBodyLength = (UInt16)(12 + ToneMask.Length);
            TLV_Length = (UInt16)(4 + ToneMask.Length);
        }

        public Get_G3_PHY_RX_Parameters(byte[] serialData, int offset) :
            this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);
                Reserved = serialData[offset++];

                // Bits 0x02, 0x10, 0x20 and 0x80 of the control byte are ignored, and a clear bit
                // gives Off or Cenelec.
                UInt16 ctrl = serialData[offset++];

                AGC = PLC_Host_Message_Library.AGC.Off;
                if ((ctrl & 0x01) == 0x01)
                    AGC = PLC_Host_Message_Library.AGC.On;

                BLI = BlockLevelInterLeaver.Off;
                if ((ctrl & 0x04) == 0x04)
                    BLI = BlockLevelInterLeaver.On;

                COH = CoherentModulation.Off;
                if ((ctrl & 0x08) == 0x08)
                    COH = CoherentModulation.On;

                BandSelection = PLC_Host_Message_Library.BandSelection.Cenelec;
                if ((ctrl & 0x40) == 0x40)
                    BandSelection = PLC_Host_Message_Library.BandSelection.FCC;

                // Gain is two bytes in BitConverter order, cast straight to RX_GAIN, so a value
                // with no named member is kept as is.
                Gain = (RX_GAIN)(BitConverter.ToUInt16(serialData, offset));
                offset += 2;

                // The mask size is TLV_Length as it stands after base.ReadMessage, less the
                // reserved, control and gain bytes; for example, TLV_Length 76 gives a 72-byte
                // mask.
                ToneMask = new ToneMask(TLV_Length - 4);
                offset = ToneMask.ReadMessage(serialData, offset);
            }
            catch (InvalidMessageException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as reading past the end of a short buffer, is wrapped
                // with the message Id and body length, while InvalidMessageException is rethrown
                // without wrapping.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " +
                                        Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }

            return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());
            sb.AppendFormat("     AGC:\t\t{0}\r", Print.Enum(AGC));
            sb.AppendFormat("     Gain:\t\t{0}\r", Print.Enum(Gain));
            sb.AppendFormat("     BLI:\t\t{0}\r", Print.Enum(BLI));
            sb.AppendFormat("     COH:\t\t{0}\r", Print.Enum(COH));
            // Band selection is printed for PLT2020US in every case, for PLT2020EU only from
            // firmware 0x05000000 (5 << 24) upward, and for other device types not at all.
            if (BaseMessage.PLC_Type == DeviceType.PLT2020EU)
            {
                if (FirmwareVersion >= (5 << 24))
                    sb.AppendFormat("     Band Selection:\t{0}\r", Print.Enum(BandSelection));
            }
            else if (BaseMessage.PLC_Type == DeviceType.PLT2020US)
            {
                sb.AppendFormat("     Band Selection:\t{0}\r", Print.Enum(BandSelection));
            }
            sb.AppendFormat("     Tone Mask:\t{0}\r", ((Object)ToneMask).ToString());
            return sb.ToString();
        }
        // The returned size counts only the bytes written here, 4 plus ToneMask.Length, and does
        // not add what base.MakeMessage writes. The control byte uses the same bit values
        // ReadMessage tests.
        public override int MakeMessage(MemoryStream headerMemoryStream,
            MemoryStream messageMemoryStream)
        {
            int size = 0;
            base.MakeMessage(headerMemoryStream, messageMemoryStream);
            messageMemoryStream.WriteByte(Reserved);
            size += 1;

            byte ctrl = 0;
            if (AGC == PLC_Host_Message_Library.AGC.On)
                ctrl |= 0x01;
            if (BLI == BlockLevelInterLeaver.On)
                ctrl |= 0x04;
            if (COH == CoherentModulation.On)
                ctrl |= 0x08;
            if (BandSelection== PLC_Host_Message_Library.BandSelection.FCC)
                ctrl |= 0x40;

            messageMemoryStream.WriteByte(ctrl);
            size += 1;

            messageMemoryStream.Write(BitConverter.GetBytes((UInt16)Gain), 0, 2);
            size += 2;
            ToneMask.MakeMessage(messageMemoryStream);
            size += ToneMask.Length;
            return size;
        }
    }
}
