/*
 * Represents the G3 PHY transmit parameters carried in a Get_Info response. The layout is one
 * option byte, whose bits 0, 3 and 6 hold tone-map request mode, coherent modulation and FCC band
 * selection, then a modulation byte, a two-byte transmit level and a variable-size tone mask.
 * ReadMessage lets the base class read the common part first, unpacks the bits, and then sizes the
 * tone mask from TLV_Length minus the four fixed bytes before reading it. MakeMessage packs the
 * same bits back in the same order. Parse failures other than InvalidMessageException are wrapped
 * in one.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    
    [MessageAttribute("PLC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute(MessageType.Get,(ushort)DeviceSpecific.Get_PHY_TX_Config,
        new MiddlewareDevices[] { MiddlewareDevices.G3_Cenelec_Band, MiddlewareDevices.G3_FCC_Band, MiddlewareDevices.G3_ARIB_Band })]
    public  class Get_G3_PHY_TX_Parameters : Get_Info_Response
    {
        #region Host data fields

        private ToneMapRequestMode _TMR;

        [MessageDataAttribute]
        public ToneMapRequestMode TMR
        {
            get { return _TMR; }
            set { _TMR = value; }
        }

        private CoherentModulation _COH;

        [MessageDataAttribute]
        public CoherentModulation COH
        {
            get { return _COH; }
            set { _COH = value; }
        }

        private BandSelection _bandSelection;

        [MessageDataAttribute]
        public BandSelection BandSelection
        {
            get { return _bandSelection; }
            set { _bandSelection = value; }
        }

        private G3_Modulation _modulation;

        [MessageDataAttribute]
        public G3_Modulation Modulation
        {
            get { return _modulation; }
            set { _modulation = value; }
        }

        private ushort _txLevel;

        [MessageDataAttribute]
        public ushort TransmitLevel
        {
            get { return _txLevel; }
            set { _txLevel = value; }
        }


        private ToneMask _toneMask;

        [MessageDataAttribute]
        public ToneMask ToneMask
        {
            get { return _toneMask; }
            set { _toneMask = value; }
        }
        #endregion

        public Get_G3_PHY_TX_Parameters()
        {
            ToneMask = new ToneMask();
            // The first eight body bytes are the common Get_Info part, while the TLV counts only
            // the four fixed bytes plus the tone mask, so these two lengths always differ by
            // eight.
            MessageBodyLength = 4 + 4 + 2 + 2 + (int)ToneMask.Length;       // Common Get_Info + 2 for Modulation and data + 2 for Tx Level + Tone Mask
            TLV_Length = (ushort)(4 + ToneMask.Length); // 2 for Modulation and data + 2 for Tx Level + size of Tone Mask
            Type = Get_Info_TLV_Id.G3_PHY_TX;           // G3 PHY TX Tone mask
        }

        // Runs the default constructor first so that a ToneMask exists and the lengths are set,
        // though ReadMessage then replaces the mask with one sized from TLV_Length.
        public Get_G3_PHY_TX_Parameters(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        #region iBaseMessage Members

        public override int ReadMessage(byte[] serialData, int offset)
        {

            try
            {
                offset = base.ReadMessage(serialData, offset);  //read common Get_Info header
                // Keeps only bit 0, so the cast yields enum value 0 or 1. The other flags are
                // tested in the same byte below, and offset moves on only after all three have
                // been read.
                TMR = (ToneMapRequestMode)(serialData[offset] & 0x01); // bit #0
                COH = CoherentModulation.Off;   
                if ((serialData[offset] & 0x08) == 0x08) // bit #3
                    COH = CoherentModulation.On;
                // A clear bit 6 always maps to Cenelec, because this byte carries no other band
                // value.
                BandSelection = BandSelection.Cenelec;    // default
                if ((serialData[offset] & 0x40) == 0x40) // bit #6
                    BandSelection = BandSelection.FCC;
                offset += 1;
                Modulation = (G3_Modulation)serialData[offset];
                offset += 1;
                TransmitLevel = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // TLV_Length counts the option byte, the modulation byte and the two-byte level
                // ahead of the mask, so subtracting 4 leaves the mask size. For example, a
                // TLV_Length of 10 gives a 6-byte mask.
                ToneMask = new ToneMask(TLV_Length-4);
                offset = ToneMask.ReadMessage(serialData, offset);
            }
            catch (InvalidMessageException ie)
            {
                // Rethrown directly so that an already specific error is not wrapped a second time
                // by the general catch below.
                throw ie;
            }
            catch (Exception ie)
            {
                // Any other failure, such as reading past the end of serialData, becomes an
                // InvalidMessageException that names the Id and MessageBodyLength and keeps the
                // cause as its inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ie);
            }

            return offset;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());
            sb.AppendFormat("     TMR:\t\t{0}\r", Print.Enum(TMR));
            sb.AppendFormat("     COH:\t\t{0}\r", Print.Enum(COH));
            sb.AppendFormat("     Band Selection:\t{0}\r", Print.Enum(BandSelection));
            sb.AppendFormat("     Modulation:\t{0}\r", Print.Enum(Modulation));
            sb.AppendFormat("     TX Level:\t{0}\r", TransmitLevel);
            sb.AppendFormat("     Tone Mask:\t{0}\r", ToneMask.ToString());

            return sb.ToString();
        }

        public override int MakeMessage(System.IO.MemoryStream headerMemoryStream, System.IO.MemoryStream messageMemoryStream)
        {
            // total counts only the bytes this class appends, because the return value of
            // base.MakeMessage is discarded.
            int total = 0;
            // Get_Info common portion.
            base.MakeMessage(headerMemoryStream, messageMemoryStream);
            // Command Specific Portion
            byte optionBits = 0;
            // Bits go to the same positions ReadMessage tests. For example, tone-map request mode,
            // coherent on and FCC give 0x01 | 0x08 | 0x40 = 0x49.
            if (TMR == ToneMapRequestMode.ToneMapRequestMode)
                optionBits |= 0x01;
            if (COH == CoherentModulation.On)
                optionBits |= 0x08;
            if (BandSelection == BandSelection.FCC)
                optionBits |= 0x40; // bit 6 determines FCC or Cenelec/ARIB
            messageMemoryStream.WriteByte(optionBits);
            total++;
            messageMemoryStream.WriteByte((byte)Modulation);
            total++;
            messageMemoryStream.Write(BitConverter.GetBytes(TransmitLevel), 0, 2); // write short tx level
            total += 2;

            ToneMask.MakeMessage(messageMemoryStream);
            // Adds the mask's declared Length rather than the bytes actually written, so the
            // result is 4 + ToneMask.Length.
            total += (int)ToneMask.Length;

            return total;
        }
        #endregion
    }
}
