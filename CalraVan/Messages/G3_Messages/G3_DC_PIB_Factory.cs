/*
 * Turns incoming G3 ADP information-base messages into typed message objects. RegisterMessage
 * fills a private table keyed by a 64-bit value packed from the PIB id and message direction. It
 * also hands three top-level keys back to the caller, one of which points to this factory. When a
 * message under that key arrives, CreateMessage reads the PIB id and direction from its header,
 * rebuilds the same key and delegates to the registered per-PIB factory. RegisterMessage must run
 * before CreateMessage, or every lookup misses and null comes back.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    internal class G3_DC_PIB_Factory : iMessageFactory
    {
        /// <summary>
        /// Maps a key built from a PIB id and a direction to the factory for that PIB in that
        /// direction; a PIB with both a write and a read class gets two entries that differ only in
        /// the direction bits.
        /// </summary>
        Dictionary<ulong, ApplicationSuiteLibrary.iMessageFactory> PIB_MessageDictionary;

        public G3_DC_PIB_Factory()
        {
            PIB_MessageDictionary = new Dictionary<ulong, iMessageFactory>();
        }

        /// <summary>
        /// Meant to run once per instance: Dictionary.Add throws ArgumentException on a key already
        /// present, so a second call fails on its first line.
        /// </summary>
        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // GMK and PSK are registered only for Client_To_DC, so a DC_To_Client message carrying
            // either id finds no entry and CreateMessage returns null.
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.GMK, MessageDirection.Client_To_DC), new GMK_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.PSK, MessageDirection.Client_To_DC), new PSK_PIB_Write());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.IPv6Address, MessageDirection.DC_To_Client), new IPv6_PIB());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.BroadCastLogTable, MessageDirection.DC_To_Client), new Broadcast_LogTable_PIB_Read());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RoutingTable, MessageDirection.DC_To_Client), new RoutingTable_PIB_Read());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.NeightborTable, MessageDirection.DC_To_Client), new NeighborTable_PIB_Read());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.GroupTable, MessageDirection.DC_To_Client), new GroupTable_PIB_Read());

            
            // From here on each PIB is registered in both directions: the write class for
            // Client_To_DC and the read class for DC_To_Client.
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.DiscoveryAttemptsSpeed, MessageDirection.Client_To_DC), new DiscoveryAttemptsSpeed_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.DiscoveryAttemptsSpeed, MessageDirection.DC_To_Client), new DiscoveryAttemptsSpeed_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.PanConfictWait, MessageDirection.Client_To_DC), new PAN_ConflictWait_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.PanConfictWait, MessageDirection.DC_To_Client), new PAN_ConflictWait_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.MaxPanConflictCount, MessageDirection.Client_To_DC), new Max_PAN_ConflictCount_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.MaxPanConflictCount, MessageDirection.DC_To_Client), new Max_PAN_ConflictCount_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.ActiveScanDuration, MessageDirection.Client_To_DC), new ActiveScanDuration_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.ActiveScanDuration, MessageDirection.DC_To_Client), new ActiveScanDuration_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.ToneMask, MessageDirection.Client_To_DC), new ToneMask_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.ToneMask, MessageDirection.DC_To_Client), new ToneMask_PIB_Read());


            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.MaxHops, MessageDirection.Client_To_DC), new MaxHops_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.MaxHops, MessageDirection.DC_To_Client), new MaxHops_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.NetTraversalTime, MessageDirection.Client_To_DC), new NetTranversalTime_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.NetTraversalTime, MessageDirection.DC_To_Client), new NetTranversalTime_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RrtTtl, MessageDirection.Client_To_DC), new RRT_TTL_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RrtTtl, MessageDirection.DC_To_Client), new RRT_TTL_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kr, MessageDirection.Client_To_DC), new KR_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kr, MessageDirection.DC_To_Client), new KR_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Km, MessageDirection.Client_To_DC), new KM_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Km, MessageDirection.DC_To_Client), new KM_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kc, MessageDirection.Client_To_DC), new KC_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kc, MessageDirection.DC_To_Client), new KC_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kq, MessageDirection.Client_To_DC), new KQ_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kq, MessageDirection.DC_To_Client), new KQ_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kh, MessageDirection.Client_To_DC), new KH_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Kh, MessageDirection.DC_To_Client), new KH_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RreqRetries, MessageDirection.Client_To_DC), new RreqRetries_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RreqRetries, MessageDirection.DC_To_Client), new RreqRetries_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RreqRerrWait, MessageDirection.Client_To_DC), new RreqRerrWait_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.RreqRerrWait, MessageDirection.DC_To_Client), new RreqRerrWait_PIB_Read());


            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.WeakLqiValue, MessageDirection.Client_To_DC), new Weak_LQI_Value_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.WeakLqiValue, MessageDirection.DC_To_Client), new Weak_LQI_Value_PIB_Read());


            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Krt, MessageDirection.Client_To_DC), new KRT_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.Krt, MessageDirection.DC_To_Client), new KRT_PIB_Read());

            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.SpyMode, MessageDirection.Client_To_DC), new SpyMode_PIB_Write());
            PIB_MessageDictionary.Add(Key(G3_ADP_IB_Id.SpyMode, MessageDirection.DC_To_Client), new SpyMode_PIB_Read());

            ///////////////////
            //ADP IB Get
            ///////////////////
            ulong ADP_IB_Get_Request = Key(MessageId.G3_Get_ADP_IB, 10, MessageDirection.Client_To_DC);
            // The request key carries length 10 and the two response keys length 0; the response
            // key built from G3_Get_ADP_IB is routed to this factory so CreateMessage can pick the
            // PIB-specific reader.
            ulong ADP_IB_Set_Response = Key(MessageId.G3_Get_ADP_IB, 0, MessageDirection.DC_To_Client);

            ulong PIB_Set_Response = Key(MessageId.G3_Set_ADP_IB, 0, MessageDirection.DC_To_Client);

            // Only these three keys are exposed; the PIB table stays private and is reached
            // through CreateMessage.
            return new KeyValuePair<ulong, iMessageFactory>[]{
                new KeyValuePair<ulong, iMessageFactory>(ADP_IB_Get_Request, new G3_Get_ADP_IB()),
                new KeyValuePair<ulong, iMessageFactory>(ADP_IB_Set_Response, this),
                new KeyValuePair<ulong, iMessageFactory>(PIB_Set_Response, new G3_Set_ADP_IB_Response())
           };


        }


        /// <summary>
        /// Packs a top-level key: the id is multiplied by 2^36, and the G3 flag masked with 0xAF is
        /// shifted into bits 24 to 31. That shifted flag is then summed in uint with
        /// (uint)(int.MinValue + length), which is 0x80000000 + length for small non-negative
        /// lengths; length 10 adds 0x8000000A.
        /// </summary>
        private ulong Key(MessageId id, int length = 0, MessageDirection md = MessageDirection.Client_To_DC)
        {
            ulong msb = (ulong)id;
            msb *= (ulong)1 << 36;
            MessageFlag standard = new MessageFlag();
            standard.DC_Standard = DC_Standard.G3;
            standard.MessageDirection = md;
            uint lsb = (standard.Flag & 0xAFu) << 24;
            lsb += (uint)(int.MinValue + length);

            ulong key = msb + lsb;
            return key;
        }

        /// <summary>
        /// Builds the same low 32 bits as the MessageId overload, but multiplies the id by 2^32
        /// instead of 2^36, so id 1 gives a high part of 0x100000000 where the other overload gives
        /// 0x1000000000.
        /// </summary>
        private ulong Key(uint id, int length = 0, MessageDirection md = MessageDirection.Client_To_DC)
        {

            MessageFlag standard = new MessageFlag();
            standard.DC_Standard = DC_Standard.G3;
            standard.MessageDirection = md;
            uint lsb = (standard.Flag & 0xAFu) << 24;
            lsb += (uint)(int.MinValue + length);

            ulong msb = (ulong)id * ((ulong)1 << 32);

            ulong key = msb + lsb;
            return key;
        }

     

        /// <summary>
        /// Registration keys for PIB ids always use length 0, matching the key CreateMessage
        /// rebuilds through Key(uint, MessageDirection).
        /// </summary>
        private ulong Key(G3_ADP_IB_Id id, MessageDirection md)
        {
            return Key((uint)id, 0, md);
        }

        private ulong Key(uint id, MessageDirection md)
        {
            return Key(id, 0, md);
        }

        /// <summary>
        /// Parses the buffer as Base_PIB only to read the PIB_Id TLV and the direction from its
        /// message flag. It then passes the original buffer and offset to the matching factory,
        /// which parses the message again from the start.
        /// </summary>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            Base_PIB bp = new Base_PIB(serialData, offset);
            uint PIB_Id = bp.GetTLV(TLV_Id.PIB_Id).UINT32;

            iMessageFactory mf = null;
            iBaseMessage bm = null;
            // Resolves to Key(uint, MessageDirection), giving the same value as the G3_ADP_IB_Id
            // registration whose id casts to the same uint.
            ulong key = Key(PIB_Id, bp.MessageFlag.MessageDirection);
            if (PIB_MessageDictionary.TryGetValue(key, out mf))
            {
                bm = mf.CreateMessage(serialData, offset);
            }

            // Null when the id and direction pair was never registered.
            return bm;
        }


        /// <summary>
        /// Both accessors throw NotSupportedException, so callers must not read or assign Id on
        /// this factory.
        /// </summary>
        public uint Id
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }

}
