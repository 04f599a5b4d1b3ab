/*
 * Stand-in PLC modem (not part of the program), PIB area: the PHY and MAC PIBs the modem keeps.
 * What the host sets is what it reads back; a clear puts the attribute back to its default. The
 * defaults come from the program's own PIB descriptors: for PRIME and FLEX LITE (MAC_PIB, PHY_PIB)
 * the PIB_Data attribute's length and minimum, for G3 and P1901.2 (MAC PIB and ADP IB) the
 * G3_MAC_PIB entry of the modem's firmware, zero filled; a table starts empty and the host sets
 * its entries by index.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    public partial class Modem
    {
        /// <summary>
        /// PRIME and FLEX LITE MAC PIB values by attribute.
        /// </summary>
        public Dictionary<MAC_PIB, byte[]> MacPib { get; private set; }

        /// <summary>
        /// PHY PIB values by attribute.
        /// </summary>
        public Dictionary<PHY_PIB, byte[]> PhyPib { get; private set; }

        /// <summary>
        /// G3 MAC PIB and ADP IB values by id: one entry for a value, the entries of a table.
        /// </summary>
        public Dictionary<uint, List<byte[]>> G3Pib { get; private set; }

        [Reset]
        void ResetPib()
        {
            MacPib = new Dictionary<MAC_PIB, byte[]>();
            PhyPib = new Dictionary<PHY_PIB, byte[]>();
            G3Pib = new Dictionary<uint, List<byte[]>>();
        }

        /// <summary>
        /// The value of an attribute of MAC_PIB or PHY_PIB as at power-up: its PIB_Data length (one
        /// byte without the attribute, none for a byte array) holding its minimum.
        /// </summary>
        static byte[] PibDefault(Enum attribute)
        {
            FieldInfo field = attribute.GetType().GetField(attribute.ToString());
            PIB_DataAttribute data = (field == null) ? null : (PIB_DataAttribute)Attribute.GetCustomAttribute(field, typeof(PIB_DataAttribute));
            byte[] value = new byte[(data == null) ? 1 : data.Length];
            Array.Copy(BitConverter.GetBytes((data == null) ? 0UL : data.Min), value, Math.Min(value.Length, 8));
            return value;
        }

        byte[] MacValue(MAC_PIB attribute)
        {
            byte[] value;
            return MacPib.TryGetValue(attribute, out value) ? value : PibDefault(attribute);
        }

        [Handles(typeof(Request_MAC_PIB))]
        iBaseMessage[] GetMacPib(Request_MAC_PIB request)
        {
            MAC_PIB_Reply reply = new MAC_PIB_Reply();
            foreach (MAC_PIB attribute in request.AttributeIds)
            {
                byte[] value = MacValue(attribute);
                reply.TLV_List.Add(new MAC_PIB_TLV { PIB = attribute, Length = (ushort)value.Length, Value = value });
            }
            return new iBaseMessage[] { reply };
        }

        [Handles(typeof(Set_MAC_PIB))]
        iBaseMessage[] SetMacPib(Set_MAC_PIB request)
        {
            foreach (MAC_PIB_TLV tlv in request.MAC_TLV_List)
            {
                MacPib[tlv.PIB] = tlv.Value;
            }
            return new iBaseMessage[] { new Status_Reply(request.Id) };
        }

        [Handles(typeof(Clear_MAC_PIB))]
        iBaseMessage[] ClearMacPib(Clear_MAC_PIB request)
        {
            request.AttributeIds.ForEach(attribute => MacPib.Remove(attribute));
            return new iBaseMessage[] { new Status_Reply(request.Id) };
        }

        [Handles(typeof(Request_PHY_PIB))]
        iBaseMessage[] GetPhyPib(Request_PHY_PIB request)
        {
            PHY_PIB_Reply reply = new PHY_PIB_Reply();
            foreach (PHY_PIB attribute in request.AttributeIds)
            {
                byte[] value;
                if (!PhyPib.TryGetValue(attribute, out value))
                {
                    value = PibDefault(attribute);
                }
                reply.TLV_List.Add(new PHY_PIB_TLV { PHY_PIB = attribute, Length = (ushort)value.Length, Value = value });
            }
            return new iBaseMessage[] { reply };
        }

        [Handles(typeof(Clear_PHY_PIB))]
        iBaseMessage[] ClearPhyPib(Clear_PHY_PIB request)
        {
            request.AttributeIds.ForEach(attribute => PhyPib.Remove(attribute));
            return new iBaseMessage[] { new Status_Reply(request.Id) };
        }

        /// <summary>
        /// The G3 descriptor of the id in the modem's firmware (the table the host chooses for
        /// this device type and firmware), or null.
        /// </summary>
        PIB G3Descriptor(uint id)
        {
            System_Information.DeviceType = Information.Type;
            G3_MAC_PIB.FirmwareVersionChanged(FirmwareVersion);
            PIB pib = G3_MAC_PIB.Get_PIB(id);
            return (pib != null && pib.ID == id) ? pib : null;
        }

        /// <summary>
        /// The entries of a G3 attribute: a table's, or the one value (zeros of the descriptor's
        /// size) of any other.
        /// </summary>
        List<byte[]> G3Entries(PIB pib)
        {
            List<byte[]> entries;
            if (!G3Pib.TryGetValue(pib.ID, out entries))
            {
                entries = new List<byte[]>();
                if (pib.Length > 0 || pib.DataType == null || !pib.DataType.IsArray)
                {
                    entries.Add(new byte[pib.Length]);
                }
                else if (pib.ArraySize > 0 && !pib.IsTable)
                {
                    entries.Add(new byte[pib.ArraySize * Buffer.ByteLength(Array.CreateInstance(pib.DataType.GetElementType(), 1))]);
                }
                G3Pib[pib.ID] = entries;
            }
            return entries;
        }

        /// <summary>
        /// A value, or a table's entry at the index; past the last entry the status tells so.
        /// </summary>
        [Handles(typeof(Request_G3_MAC_PIB))]
        iBaseMessage[] GetG3Pib(Request_G3_MAC_PIB request)
        {
            PIB pib = G3Descriptor(request.PIB_ID);
            List<byte[]> entries = (pib == null) ? new List<byte[]>() : G3Entries(pib);
            G3_MAC_PIB_Reply reply = new G3_MAC_PIB_Reply();
            reply.MAC_PIB_TLV = new G3_MAC_PIB_TLV { PIB = request.PIB_ID, Index = request.Index, Value = new ByteArray(0) };
            if (pib == null)
            {
                reply.Status = StatusCode.Invalid_Parameter;
            }
            else if (request.Index >= entries.Count)
            {
                reply.Status = (request.PIB_ID < 0x100) ? StatusCode.ADP_Index_Past_End_Of_Array : StatusCode.MAC_Index_Past_End_Of_Array;
            }
            else
            {
                reply.MAC_PIB_TLV.Value = new ByteArray(entries[request.Index]);
                reply.MAC_PIB_TLV.Length = (ushort)entries[request.Index].Length;
            }
            return new iBaseMessage[] { reply };
        }

        /// <summary>
        /// Sets a value, or a table's entry at the index (one past the last adds an entry).
        /// </summary>
        [Handles(typeof(Set_G3_MAC_PIB))]
        iBaseMessage[] SetG3Pib(Set_G3_MAC_PIB request)
        {
            G3_MAC_PIB_TLV tlv = request.G3_MAC_TLV;
            PIB pib = G3Descriptor(tlv.PIB);
            Status_Reply reply = new Status_Reply(request.Id);
            List<byte[]> entries = (pib == null) ? null : G3Entries(pib);
            int index = (pib != null && pib.IsTable) ? tlv.Index : 0;
            if (entries == null || index > entries.Count)
            {
                reply.Status = (entries == null) ? StatusCode.Invalid_Parameter : StatusCode.MAC_Index_Past_End_Of_Array;
            }
            else if (index == entries.Count)
            {
                entries.Add(tlv.Value.Data);
            }
            else
            {
                entries[index] = tlv.Value.Data;
            }
            return new iBaseMessage[] { reply };
        }

        [Handles(typeof(Clear_G3_MAC_PIB))]
        iBaseMessage[] ClearG3Pib(Clear_G3_MAC_PIB request)
        {
            Status_Reply reply = new Status_Reply(request.Id);
            if (G3Descriptor(request.PIB_ID) == null)
            {
                reply.Status = StatusCode.Invalid_Parameter;
            }
            G3Pib.Remove(request.PIB_ID);
            return new iBaseMessage[] { reply };
        }
    }
}
