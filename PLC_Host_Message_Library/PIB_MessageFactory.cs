/*
 * Maps PIB-related message ids to concrete message classes so raw bytes can be decoded.
 * RegisterMessage returns one key per handled id, each pointing back at this factory.
 * CreateMessage reads the header and picks a class from the id and from whether Origin is Device,
 * and for MAC PIB messages also from the shared static BaseMessage.PLC_Type, which must be set
 * before decoding. Device-origin Get MAC PIB replies are decoded twice: first as a generic reply
 * to learn which PIB they carry, then again from the same bytes as a table-specific class when
 * that PIB has one.
 */
using System.Collections.Generic;

using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    public class PIB_MessageFactory  : iMessageFactory
    {
        private uint _Id;
        public uint Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// Each key holds the message id in its upper 32 bits and zero in the lower 32. The id is
        /// cast to ulong before shifting because shifting a 32-bit value by 32 uses a count of 0
        /// and leaves it unshifted. The id 0x0D gives the key 0x0000000D00000000.
        /// </summary>
        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            ulong phyKey = (ulong)HostMessageId.Get_PHY_PIB << 32;
            ulong clearPhyKey = (ulong)HostMessageId.Clear_PHY_PIB << 32;
            ulong macKey = (ulong)HostMessageId.Get_MAC_PIB << 32;
            ulong setMacKey = (ulong)HostMessageId.Set_MAC_PIB << 32;
            ulong clearMacKey = (ulong)HostMessageId.Clear_MAC_PIB << 32;
            KeyValuePair<ulong, iMessageFactory> msg1 = new KeyValuePair<ulong, iMessageFactory>(phyKey, this);
            KeyValuePair<ulong, iMessageFactory> msg2 = new KeyValuePair<ulong, iMessageFactory>(clearPhyKey, this);
            KeyValuePair<ulong, iMessageFactory> msg3 = new KeyValuePair<ulong, iMessageFactory>(macKey, this);
            KeyValuePair<ulong, iMessageFactory> msg4 = new KeyValuePair<ulong, iMessageFactory>(setMacKey, this);
            KeyValuePair<ulong, iMessageFactory> msg5 = new KeyValuePair<ulong, iMessageFactory>(clearMacKey, this);

            return new KeyValuePair<ulong, iMessageFactory>[]{msg1, msg2, msg3 , msg4 , msg5};
        }

        /// <summary>
        /// Returns null when the id matches none of the handled branches, so callers must check the
        /// result.
        /// </summary>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            iBaseMessage msg = null;

            // The header is parsed only to choose a class; offset is not advanced, and every
            // constructor below gets the original offset and reads the header again.
            PLC_MessageHeader header = new PLC_MessageHeader();
            header.ReadHeader(serialData, offset);

            // Set MAC PIB (0x0D) is registered by Set_G3_MAC_PIB as well; both decode it alike.
            if (header.Id == (uint)HostMessageId.Set_MAC_PIB)
            {
                // This test runs before the origin and device-type checks, so every Set MAC PIB
                // message, from host or device and for any PLC_Type, is decoded here.
                msg = new Set_G3_MAC_PIB().CreateMessage(serialData, offset);
            }
            else if (header.Id == (uint)HostMessageId.Get_PHY_PIB)//PHY
            {
                // For PHY ids the device type is not consulted; a Device origin marks a reply and
                // any other origin a host request.
                if (header.Origin == Origin.Device)
                {
                    msg = new PHY_PIB_Reply(serialData, offset);
                }
                else
                {
                    msg = new Request_PHY_PIB(serialData, offset);
                }
            }
            else if (header.Id == (uint)HostMessageId.Clear_PHY_PIB)//PHY
            {
                if (header.Origin == Origin.Device)
                {
                    // Device answers to clear and set operations carry only a status, so they
                    // decode as Status_Reply.
                    msg = new Status_Reply(serialData, offset);
                }
                else
                {
                    msg = new Clear_PHY_PIB(serialData, offset);
                }
            }
            else if ((BaseMessage.PLC_Type == DeviceType.G3) || (BaseMessage.PLC_Type == DeviceType.P1901_2)) //MAC G3
            {
                // G3 and P1901_2 both use the G3 MAC classes; any other PLC_Type falls through to
                // the PRIME classes below.
                if (header.Id == (uint)HostMessageId.Get_MAC_PIB)//MAC PIB
                {
                    if (header.Origin == Origin.Device)
                    {
                        msg = new G3_MAC_PIB_Reply(serialData, offset);
                        // The generic reply is kept unless its PIB names one of the three tables;
                        // otherwise it is discarded and the bytes are decoded again.
                        G3_MAC_PIB_Reply reply = msg as G3_MAC_PIB_Reply;
                        if (reply.MAC_PIB_TLV.PIB == G3_MAC_PIB.ADP_Routing_Table.ID)
                        {
                            msg = new G3_MAC_PIB_RoutingTable(serialData, offset);
                        }
                        else if (reply.MAC_PIB_TLV.PIB == G3_MAC_PIB.ADP_Group_Table.ID)
                        {
                            msg = new G3_MAC_PIB_GroupTable(serialData, offset);
                        }
                        else if (reply.MAC_PIB_TLV.PIB == G3_MAC_PIB.Neighbor_Table.ID)
                        {
                            msg = new G3_MAC_PIB_NeighborTable(serialData, offset);
                        }
                    }
                    else
                    {
                        msg = new Request_G3_MAC_PIB(serialData, offset);
                    }
                }
                else if (header.Id == (uint)HostMessageId.Set_MAC_PIB)//MAC G3 PIB
                {
                    if (header.Origin == Origin.Device)
                    {
                        msg = new Status_Reply(serialData, offset);
                    }
                    else
                    {
                        msg = new Set_G3_MAC_PIB(serialData, offset);
                    }
                }
                else if (header.Id == (uint)HostMessageId.Clear_MAC_PIB)//MAC G3 PIB
                {
                    if (header.Origin == Origin.Device)
                    {
                        msg = new Status_Reply(serialData, offset);
                    }
                    else
                    {
                        msg = new Clear_G3_MAC_PIB(serialData, offset);
                    }
                }
            }
            else //MAC PRIME
            {
                if (header.Id == (uint)HostMessageId.Get_MAC_PIB)//MAC PIB
                {
                    if (header.Origin == Origin.Device)
                    {
                        msg = new MAC_PIB_Reply(serialData, offset);
                        MAC_PIB_Reply reply = msg as MAC_PIB_Reply;
                        // The reply stays a plain MAC_PIB_Reply when TLV_List is null or empty.
                        // Otherwise only the first TLV's PIB selects a table class, and any other
                        // PIB keeps the generic reply.
                        if ((reply.TLV_List != null) && (reply.TLV_List.Count > 0))
                        {
                            MAC_PIB pib = reply.TLV_List[0].PIB;
                            if (pib == MAC_PIB.Mcast_Entries_Count)
                            {
                                msg = new PRIME_MAC_PIB_McastEntryTable(serialData, offset);
                            }
                            else if (pib == MAC_PIB.Switch_Table)
                            {
                                msg = new PRIME_MAC_PIB_SwitchTable(serialData, offset);
                            }
                            else if (pib == MAC_PIB.Direct_Switch_Table)
                            {
                                msg = new PRIME_MAC_PIB_DirectSwitchTable(serialData, offset);
                            }
                            else if (pib == MAC_PIB.Available_Switch_Table)
                            {
                                msg = new PRIME_MAC_PIB_AvailableSwitchTable(serialData, offset);
                            }
                            else if (pib == MAC_PIB.PHY_Comm)
                            {
                                msg = new PRIME_MAC_PIB_PHY_CommTable(serialData, offset);
                            }
                        }
                    }
                    else
                    {
                        msg = new Request_MAC_PIB(serialData, offset);
                    }
                }
                else if (header.Id == (uint)HostMessageId.Set_MAC_PIB)//MAC PIB
                {
                    if (header.Origin == Origin.Device)
                    {
                        msg = new Status_Reply(serialData, offset);
                    }
                    else
                    {
                        msg = new Set_MAC_PIB(serialData, offset);
                    }
                }
                else if (header.Id == (uint)HostMessageId.Clear_MAC_PIB)//MAC PIB
                {
                    if (header.Origin == Origin.Device)
                    {
                        msg = new Status_Reply(serialData, offset);
                    }
                    else
                    {
                        msg = new Clear_MAC_PIB(serialData, offset);
                    }
                }
            }
            return msg;
        }
    }
}
