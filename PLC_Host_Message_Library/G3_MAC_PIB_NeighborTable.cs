/*
 * Decodes one neighbor-table entry returned in a G3 MAC PIB reply. The base class parses the reply
 * header and its TLV. ReadMessage then copies the PIB id and index from that TLV and, only on a
 * SUCCESS status, unpacks the TLV value. Two value layouts are recognised: a 12-byte record that
 * starts with the short address, and a longer record that starts with the packed word and may end
 * with an address type and address. ToString prints only the fields the chosen layout filled, and
 * MakeMessage encodes nothing.
 */
using System;
using System.IO;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{

    [MiddleWareAttribute(MessageType.MIDDLEWARE, 8204, new MiddlewareDevices[] {MiddlewareDevices.G3_MODEM_FTDI, MiddlewareDevices.G3_MODEM_FTDI_HEX})]
    [MessageAttribute("PLC", "Device", new string[] { "G3", "P1901.2" })]
	public class G3_MAC_PIB_NeighborTable : G3_MAC_PIB_Reply
	{
        uint pibId;
        UInt16 index;
        UInt16 toneMap;
        G3_Modulation modulation;
        byte tx_Gain;
        byte tx_Res;
        UInt32 tx_Coeff;
        // Holds eight 4-bit gains split out of TX_Coeff in the long layout. The 12-byte layout
        // sets it to null, which ToString checks.
        ByteArray tx_GainArray;
        byte lqi;
        RelativePhase phase;
        byte age;
        Boolean isNeighbor;
        UInt16 addressType;
        UInt16 shortAddress;
        // Starts empty and is replaced by a 4-word array only when an extended address is decoded.
        WordArray extendedAddress;
        /// <summary>
        /// MAC PIB Id: 0x[07]0009XX
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X8}")]
        public uint PIB_Id { get { return pibId; } set { pibId = value; } }
        /// <summary>
        /// MAC PIB Neighbor Table - Index
        /// </summary>
        [MessageDataAttribute()]
        public UInt16 Index { get { return index; } set { index = value; } }
        /// <summary>
        /// Tone Map (Neighbor Tabe Entry) - Return Variable
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X4}")]
        public UInt16 ToneMap { get { return toneMap; } set { toneMap = value; } }
        /// <summary>
        /// Modulation (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public G3_Modulation Modulation { get { return modulation; } set { modulation = value; } }
        /// <summary>
        /// Gain (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public byte TX_Gain { get { return tx_Gain; } set { tx_Gain = value; } }
        /// <summary>
        /// Resolution TX (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public byte TX_Res { get { return tx_Res; } set { tx_Res = value; } }
        /// <summary>
        /// TX Coefficient (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public UInt32 TX_Coeff { get { return tx_Coeff; } set { tx_Coeff = value; } }
        /// <summary>
        /// Array TX Gain (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public ByteArray TX_GainArray { get { return tx_GainArray; } set { tx_GainArray = value; } }
        /// <summary>
        /// LQI (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public byte LQI { get { return lqi; } set { lqi = value; } }
        /// <summary>
        /// Phase when the sender rece commands (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public RelativePhase Phase { get { return phase; } set { phase = value; } }
        /// <summary>
        /// Aging (time since last activity) (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public byte Age { get { return age; } set { age = value; } }
        /// <summary>
        /// Flag indicating if the entry is valid (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public Boolean IsNeighbor { get { return isNeighbor; } set { isNeighbor = value; } }
        /// <summary>
        /// Address Type (2: Short address, 3: extended address)
        /// </summary>
        [MessageDataAttribute()]
        public UInt16 AddressType { get { return addressType; } set { addressType = value; } }

        /// <summary>
        /// Short address of the neighbor (Neighbor Table)
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X4}")]
        public UInt16 ShortAddress { get { return shortAddress; } set { shortAddress = value; } }
        /// <summary>
        /// Extended address of the neighbor (Neighbor Table)
        /// </summary>
        [MessageDataAttribute()]
        public WordArray ExtendedAddress { get { return extendedAddress; } set { extendedAddress = value; } }
        
		// Defaults: an 8-element gain array that the long layout fills in place, 0xFFFF as the
		// short address until one is decoded, and an empty extended address.
		public G3_MAC_PIB_NeighborTable()
		{
			this.TX_GainArray = new ByteArray(8);
			this.ShortAddress = 0xFFFF;
			this.ExtendedAddress = new WordArray(0);
		}

        // Repeats the defaults instead of chaining to the parameterless constructor. They must be
        // set before ReadMessage because the long layout writes into TX_GainArray by index.
        public G3_MAC_PIB_NeighborTable(byte[] serialData, int offset)
        {
            this.TX_GainArray = new ByteArray(8);
            this.ShortAddress = 0xFFFF;
            this.ExtendedAddress = new WordArray(0);
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The base call consumes the header and the TLV. Its returned offset is passed back
            // unchanged because the entry is read from MAC_PIB_TLV.Value, not from serialData.
            offset = base.ReadMessage(serialData, offset);
            PIB_Id = MAC_PIB_TLV.PIB;
            Index = MAC_PIB_TLV.Index;
            // On any other status the value is not decoded, and the entry fields keep their
            // defaults.
            if (Status == StatusCode.SUCCESS)
            {
                // Read value
                int it = 0;
                UInt16 phase_uint;
                // 12-byte layout: short address at 0-1, packed word at 2-3, TX_Coeff at 4-7, then
                // one byte each for LQI, age, neighbor flag and phase at 8-11.
                if (this.MAC_PIB_TLV.Length == (12))
                {
                    it = 0;
                    ShortAddress = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, it);
                    it += 2;

                    phase_uint = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, it);
                    it += 2;
                    // Packed word bits: 0-8 tone map, 9-10 modulation, 11-14 gain, 15 resolution.
                    // Example: 0xA3FF gives tone map 0x1FF, modulation 1, gain 4 and resolution 1.
                    ToneMap = (UInt16)(phase_uint & 0x1FF);
                    Modulation = (G3_Modulation)((phase_uint & 0x600) >> 9);
                    TX_Gain = (byte)((phase_uint & 0x7800) >> 11);
                    TX_Res = (byte)((phase_uint & 0x8000) >> 15);

                    TX_Coeff = BitConverter.ToUInt32(this.MAC_PIB_TLV.Value, it);
                    it += 4;
                    LQI = this.MAC_PIB_TLV.Value[it++];
                    Age = this.MAC_PIB_TLV.Value[it++];
                    IsNeighbor = (this.MAC_PIB_TLV.Value[it++] == 0x00 ? false : true) ;
                    Phase = (RelativePhase)this.MAC_PIB_TLV.Value[it++];
                    // This layout carries no gain array or address type. Null and 0 tell ToString
                    // to skip the array and print the short address.
                    TX_GainArray = null;
                    AddressType = 0;
                }
                else
                {
                    // Long layout: packed word at 0-1, TX_Coeff at 2-5, LQI at 6, age at 7 and
                    // neighbor flag at 8. For 19-byte records, an address type follows at 9-10 and
                    // the address starts at 11.
                    it = 0;
                    phase_uint = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, it);
                    it += 2;
                    ToneMap = (UInt16)(phase_uint & 0x1FF);
                    Modulation = (G3_Modulation)((phase_uint & 0x600) >> 9);
                    TX_Gain = (byte)((phase_uint & 0x7800) >> 11);
                    // Here bit 15 picks a resolution value instead of being stored directly: clear
                    // gives 6, set gives 3.
                    int by = (phase_uint & 0x8000);
                    if (by == 0)
                        TX_Res = 6;
                    else
                        TX_Res = 3;

                    TX_Coeff = BitConverter.ToUInt32(this.MAC_PIB_TLV.Value, it);
                    it += 4;
                    // Element b takes bits 4b to 4b+3 of TX_Coeff, low nibble first. For TX_Coeff
                    // 0x87654321 the array becomes 1,2,3,4,5,6,7,8.
                    for (int b = 0; b < TX_GainArray.Length; b++)
                        TX_GainArray[b] = (byte)(((TX_Coeff & (uint)(0xF << (4 * b))) >> (4 * b)));
                    LQI = this.MAC_PIB_TLV.Value[it++];
                    // The long layout has no phase byte, so the phase is fixed at _0.
                    Phase = RelativePhase._0;
                    Age = this.MAC_PIB_TLV.Value[it++];
                    IsNeighbor = false;
                    if (this.MAC_PIB_TLV.Value[it++] != 0)
                        IsNeighbor = true;
                    // The TLV length decides what follows the neighbor flag. A multiple of 19
                    // means an address type and address follow, and a multiple of 9 means the
                    // record ends there. 19 is tested first, so a length divisible by both takes
                    // the longer form. Any other length asserts in debug builds and returns,
                    // keeping the fields decoded so far.
                    int ct = 19;
                    if ((this.MAC_PIB_TLV.Length % ct) != 0)
                    {
                        /// Try 9
                        ct = 9;
                        if ((this.MAC_PIB_TLV.Length % ct) != 0)
                        {
                            ct = 0;
                            System.Diagnostics.Debug.Assert(false, "Unknown Neighbor Table record length");
                            return offset;
                        }
                    }
                    if (ct == 19)
                    {
                        AddressType = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, it);
                        it += 2;
                        if (AddressType == (byte)G3_Neighbor_Table_AddressType.NT_ADDRESSTYPE_2)
                        {
                            ShortAddress = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, it);
                            it += 2;
                        }
                        else if (AddressType == (byte)G3_Neighbor_Table_AddressType.NT_ADDRESSTYPE_3)
                        {
                            // The extended address is read as four 16-bit words, so the position
                            // advances 8 bytes. Any other address type leaves both addresses at
                            // their defaults and is only logged.
                            ExtendedAddress = new WordArray(4);
                            ExtendedAddress.ReadMessasge(this.MAC_PIB_TLV.Value, it);
                            it += 8;
                        }
                        else
                            System.Diagnostics.Debug.WriteLine("Invalid address type: " + AddressType.ToString());
                    }
                }
            }
            return offset;

        }
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Header:
            sb.Append("G3 MAC PIB Neighbor Table.Reply:\r");
            // Status:
            sb.AppendFormat("     Status:\t\t{0}\r", Print.Enum(Status)); 
            sb.AppendFormat("     PIB Id:\t\t0x{0:X8}\r", PIB_Id);
            sb.AppendFormat("     Index:\t\t{0}\r", Index);
            // On a non-success status only the status, PIB id and index are printed.
            if (Status == StatusCode.SUCCESS)
            {
                sb.AppendFormat("     Tone Map:\t\t0x{0:X4}\r", ToneMap);
                sb.AppendFormat("     Modulation:\t\t{0}\r", Print.Enum(Modulation));
                sb.AppendFormat("     TX Gain:\t\t{0}\r", TX_Gain);
                sb.AppendFormat("     TX Res:\t\t{0}\r", TX_Res);
                sb.AppendFormat("     TX Coeff:\t\t{0}\r", TX_Coeff);
                if (TX_GainArray != null)
                {
                    sb.AppendFormat("     TX Gain Array:\t\t{0}\r", TX_GainArray.ToString());
                }
                sb.AppendFormat("     LQI:\t\t\t{0}\r", LQI);
                sb.AppendFormat("     RX_Phase:\t\t{0}\r", Print.Enum(Phase));
                sb.AppendFormat("     Age:\t\t\t{0}\r", Age);
                sb.AppendFormat("     Is Neighbor:\t\t{0}\r", IsNeighbor);
                // AddressType 0 comes from the 12-byte layout, which always carries a short
                // address, so it is printed like type 2. The type line itself appears only when
                // the type is nonzero.
                if (AddressType != 0)
                {
                    sb.AppendFormat("     AddressType:\t\t{0}\r", AddressType);
                }
                if ((AddressType == (byte)G3_Neighbor_Table_AddressType.NT_ADDRESSTYPE_2) || (AddressType == 0))
                {
                    sb.AppendFormat("     Short Address:\t\t0x{0:X4}\r", ShortAddress);
                }
                else if (AddressType == (byte)G3_Neighbor_Table_AddressType.NT_ADDRESSTYPE_3)
                {
                    sb.AppendFormat("     Extended Address:\t\t{0}\r", ExtendedAddress);
                }
            }
            return sb.ToString();
        }

        public override int MakeMessage(MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            // Nothing is written to either stream, and 0 is reported as the body length.
            return 0;
        }

    }
}
