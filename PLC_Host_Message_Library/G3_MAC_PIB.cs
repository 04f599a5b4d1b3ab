/*
 * Holds the G3 MAC and ADP parameter definitions that host messages use, as one static PIB object
 * per parameter. The static constructor subscribes FirmwareVersionChanged to BaseMessage's version
 * event and runs it once, so every property is filled from one of two tables before any member is
 * used, and again whenever the version changes. Each run builds fresh PIB objects and sets to null
 * any parameter the chosen table lacks. Get_PIB_Name, Get_PIB and GetValidList then scan the
 * public static properties by reflection, skip the nulls and match on ID or on attribute flags, so
 * they always see the table chosen last.
 */
using System;
using System.Collections.Generic;

using PLC_Message_Library;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    public static class G3_MAC_PIB
    {
        /// <summary>
        /// Backing fields for the public properties below. A null value means the parameter is
        /// absent from the table chosen for the current firmware version, so every reader has to
        /// check for null.
        /// </summary>
        private static PIB _ackWaitDurationMilliseconds;
        private static PIB _ackWaitDurationSymbols;
        private static PIB _txDataPacketCount;
        private static PIB _rxDataPacketCount;
        private static PIB _csmaFailCount;
        private static PIB _csmaCollisionCount;
        private static PIB _panConflictCount;
        private static PIB _broadcastCount;
        private static PIB _multicastCount;
        private static PIB _badCrcCount;
        private static PIB _txCmdPacketCount;
        private static PIB _rxCmdPacketCount;
        private static PIB _minBe;
        private static PIB _maxBe;
        private static PIB _maxCsmaBackoffs;
        private static PIB _maxFrameRetries;
        private static PIB _panId;
        private static PIB _bsn;
        private static PIB _coordExtendedAddress;
        private static PIB _coordShortAddress;
        private static PIB _dsn;
        private static PIB _promiscuousMode;
        private static PIB _shortAddress;
        private static PIB _extendedAddress;
        private static PIB _highPriorityWindowSize;
        private static PIB _broadcastLogEntryActiveTime;
        private static PIB _maximumWaitTimeBetweenDiscoveries;
        private static PIB _waitTimeBetweenConflictFrames;
        private static PIB _maxNumberOfConflictFrames;
        private static PIB _activeScanDuration;
        private static PIB _toneMask;
        private static PIB _maxHops;
        private static PIB _netTranversalTime;
        private static PIB _rrtTtl;
        private static PIB _kr;
        private static PIB _km;
        private static PIB _kc;
        private static PIB _kq;
        private static PIB _kh;
        private static PIB _rreqRetries;
        private static PIB _rreqRetriesWait;
        private static PIB _weakLqiValue;
        private static PIB _krt;
        private static PIB _spyMode;
        private static PIB _broadcastLogTable;
        private static PIB _routingTable;
        private static PIB _groupTable;
        private static PIB _psk;
        private static PIB _gmk;
        private static PIB _neighborTable;
        private static PIB _panCoordShortAddress;
        private static PIB _panCoordExtendedAddress;
        private static PIB _maxAgeTime;
        private static PIB _maxNeighborValidTime;
        private static PIB _maxJoinWaitTime;
        private static PIB _maxLbaAttempts;
        private static PIB _pathDiscoveryTime;
        private static PIB _useNewGmkTime;
        private static PIB _expPrecGmkTime;

        // Getters & Setters
        public static PIB ACK_WaitDurationMilliseconds { get => _ackWaitDurationMilliseconds; set => _ackWaitDurationMilliseconds = value; }
        /// <summary>
        /// The setters are public, so a caller can replace an entry, and the reflection lookups
        /// below will then see the new object. The next version change overwrites it again.
        /// </summary>
        public static PIB ACK_WaitDurationSymbols { get => _ackWaitDurationSymbols; set => _ackWaitDurationSymbols = value; }
        public static PIB TX_DataPacketCount { get => _txDataPacketCount; set => _txDataPacketCount = value; }
        public static PIB RX_DataPacketCount { get => _rxDataPacketCount; set => _rxDataPacketCount = value; }
        public static PIB CSMA_FailCount { get => _csmaFailCount; set => _csmaFailCount = value; }
        public static PIB CSMA_CollisionCount { get => _csmaCollisionCount; set => _csmaCollisionCount = value; }
        public static PIB PAN_ConflictCount { get => _panConflictCount; set => _panConflictCount = value; }
        public static PIB BroadcastCount { get => _broadcastCount; set => _broadcastCount = value; }
        public static PIB MulticastCount { get => _multicastCount; set => _multicastCount = value; }
        public static PIB Bad_CRC_Count { get => _badCrcCount; set => _badCrcCount = value; }
        public static PIB TX_CmdPacketCount { get => _txCmdPacketCount; set => _txCmdPacketCount = value; }
        public static PIB RX_CmdPacketCount { get => _rxCmdPacketCount; set => _rxCmdPacketCount = value; }
        public static PIB MinBe { get => _minBe; set => _minBe = value; }
        public static PIB MaxBe { get => _maxBe; set => _maxBe = value; }
        public static PIB Max_CSMA_Backoffs { get => _maxCsmaBackoffs; set => _maxCsmaBackoffs = value; }
        public static PIB MaxFrameRetries { get => _maxFrameRetries; set => _maxFrameRetries = value; }
        public static PIB PAN_Id { get => _panId; set => _panId = value; }
        public static PIB BSN { get => _bsn; set => _bsn = value; }
        public static PIB CoordExtendedAddress { get => _coordExtendedAddress; set => _coordExtendedAddress = value; }
        public static PIB CoordShortAddress { get => _coordShortAddress; set => _coordShortAddress = value; }
        public static PIB DSN { get => _dsn; set => _dsn = value; }
        public static PIB PromiscuousMode { get => _promiscuousMode; set => _promiscuousMode = value; }
        public static PIB ShortAddress { get => _shortAddress; set => _shortAddress = value; }
        public static PIB ExtendedAddress { get => _extendedAddress; set => _extendedAddress = value; }
        public static PIB HighPriorityWindowSize { get => _highPriorityWindowSize; set => _highPriorityWindowSize = value; }
        public static PIB ADP_BroadcastLogEntryActiveTime { get => _broadcastLogEntryActiveTime; set => _broadcastLogEntryActiveTime = value; }
        public static PIB ADP_Maximum_Wait_Time_Between_Discoveries { get => _maximumWaitTimeBetweenDiscoveries; set => _maximumWaitTimeBetweenDiscoveries = value; }
        public static PIB ADP_WaitTimeBetweenConflictFrames { get => _waitTimeBetweenConflictFrames; set => _waitTimeBetweenConflictFrames = value; }
        public static PIB ADP_MaxNumberOfConflictFrames { get => _maxNumberOfConflictFrames; set => _maxNumberOfConflictFrames = value; }
        public static PIB ADP_ActiveScanDuration { get => _activeScanDuration; set => _activeScanDuration = value; }
        public static PIB ADP_Tone_Mask { get => _toneMask; set => _toneMask = value; }
        public static PIB ADP_Max_Hops { get => _maxHops; set => _maxHops = value; }
        public static PIB ADP_Net_Tranversal_Time { get => _netTranversalTime; set => _netTranversalTime = value; }
        public static PIB ADP_RRT_TTL { get => _rrtTtl; set => _rrtTtl = value; }
        public static PIB ADP_Kr { get => _kr; set => _kr = value; }
        public static PIB ADP_Km { get => _km; set => _km = value; }
        public static PIB ADP_Kc { get => _kc; set => _kc = value; }
        public static PIB ADP_Kq { get => _kq; set => _kq = value; }
        public static PIB ADP_Kh { get => _kh; set => _kh = value; }
        public static PIB ADP_RREQ_Retries { get => _rreqRetries; set => _rreqRetries = value; }
        public static PIB ADP_RREQ_Retries_Wait { get => _rreqRetriesWait; set => _rreqRetriesWait = value; }
        public static PIB ADP_Weak_LQI_Value { get => _weakLqiValue; set => _weakLqiValue = value; }
        public static PIB ADP_Krt { get => _krt; set => _krt = value; }
        public static PIB ADP_Spy_Mode { get => _spyMode; set => _spyMode = value; }
        public static PIB ADP_Broadcast_Log_Table { get => _broadcastLogTable; set => _broadcastLogTable = value; }
        public static PIB ADP_Routing_Table { get => _routingTable; set => _routingTable = value; }
        public static PIB ADP_Group_Table { get => _groupTable; set => _groupTable = value; }
        public static PIB ADP_PSK { get => _psk; set => _psk = value; }
        public static PIB ADP_GMK { get => _gmk; set => _gmk = value; }
        public static PIB Neighbor_Table { get => _neighborTable; set => _neighborTable = value; }
        public static PIB PAN_Coord_Short_Address { get => _panCoordShortAddress; set => _panCoordShortAddress = value; }
        public static PIB PAN_Coord_Extended_Address { get => _panCoordExtendedAddress; set => _panCoordExtendedAddress = value; }
        public static PIB Max_Age_Time { get => _maxAgeTime; set => _maxAgeTime = value; }
        public static PIB Max_Neighbor_Valid_Time { get => _maxNeighborValidTime; set => _maxNeighborValidTime = value; }
        public static PIB ADP_Max_Join_Wait_Time { get => _maxJoinWaitTime; set => _maxJoinWaitTime = value; }
        public static PIB ADP_Max_LBA_Attempts { get => _maxLbaAttempts; set => _maxLbaAttempts = value; }
        public static PIB ADP_Path_Discovery_Time { get => _pathDiscoveryTime; set => _pathDiscoveryTime = value; }
        public static PIB ADP_Use_New_GMK_Time { get => _useNewGmkTime; set => _useNewGmkTime = value; }
        public static PIB ADP_Exp_Prec_GMK_Time { get => _expPrecGmkTime; set => _expPrecGmkTime = value; }

        /// <summary>
        /// C# runs a static constructor before the first access to any static member, so no caller
        /// can see these properties unset.
        /// </summary>
        static G3_MAC_PIB()
        {
            // The handler is subscribed first, so later firmware version changes rebuild the whole
            // set automatically. The subscription lives as long as the process, because both ends
            // are static.
            BaseMessage.FirmwareVersionChanged += FirmwareVersionChanged;
            // Applies the version already known at start-up. Without this call every property
            // would stay null until the first change event.
            FirmwareVersionChanged(BaseMessage.FirmwareVersion);
        }

        // Select the PIB definitions that match the firmware version
        public static void FirmwareVersionChanged(uint version)
        {
            // The older table is used only when both tests hold. For example, version 0x04000000
            // with DeviceType.None fails the second test and falls to the else branch, as does any
            // version at or above 0x05000000 whatever the device type.
            if (version < 0x05000000 && System_Information.DeviceType != DeviceType.None)
            {
                // Each table has its own ACK wait entry: this one keeps the milliseconds form and
                // nulls the symbols form, and the else branch does the reverse. Code that reads
                // either one must handle null.
                ACK_WaitDurationSymbols = null;
                // The third argument is -1 for every scalar entry in both tables and a positive
                // number only for array types.
                ACK_WaitDurationMilliseconds = new PIB(0x0040, typeof(uint), -1, true, false, false, true, "", "core", false);
                // The counter IDs 0x02000101 to 0x02000202 are the same in both tables, but here
                // they are ushort (at most 65535) and in the else branch uint (at most
                // 4294967295). A reference kept from before a version change still points at the
                // old object with the old type.
                TX_DataPacketCount = new PIB(0x02000101, typeof(ushort), -1, true, false, true, true, "", "core", false);
                RX_DataPacketCount = new PIB(0x02000102, typeof(ushort), -1, true, false, true, true, "", "core", false);
                CSMA_FailCount = new PIB(0x02000103, typeof(ushort), -1, true, false, true, true, "", "core", false);
                CSMA_CollisionCount = new PIB(0x02000104, typeof(ushort), -1, true, false, true, true, "", "core", false);
                // ID 0x02000105 is left out of this table, so PAN_ConflictCount is null here and
                // lookups for that ID return null or an empty name.
                PAN_ConflictCount = null;
                BroadcastCount = new PIB(0x02000106, typeof(ushort), -1, true, false, true, true, "", "core", false);
                MulticastCount = new PIB(0x02000107, typeof(ushort), -1, true, false, true, true, "", "core", false);
                Bad_CRC_Count = new PIB(0x02000108, typeof(ushort), -1, true, false, true, true, "", "core", false);
                TX_CmdPacketCount = new PIB(0x02000201, typeof(ushort), -1, true, false, true, true, "", "core", false);
                RX_CmdPacketCount = new PIB(0x02000202, typeof(ushort), -1, true, false, true, true, "", "core", false);
                // From here on the MAC settings use small IDs from 0x0040 up and ushort values,
                // while the else branch uses IDs from 0x01000103 up and mostly byte values.
                MinBe = new PIB(0x004F, typeof(ushort), -1, true, true, false, true, "", "core", false);
                MaxBe = new PIB(0x0057, typeof(ushort), -1, true, true, false, true, "", "core", false);
                Max_CSMA_Backoffs = new PIB(0x004E, typeof(ushort), -1, true, true, false, true, "", "core", false);
                MaxFrameRetries = new PIB(0x0059, typeof(ushort), -1, true, true, false, true, "", "core", false);
                // The format "0x{0:X4}" prints a value as four uppercase hex digits, so 4660
                // appears as 0x1234.
                PAN_Id = new PIB(0x0050, typeof(ushort), -1, true, true, false, true, "0x{0:X4}", "core", false);
                BSN = new PIB(0x0049, typeof(ushort), -1, true, true, false, true, "", "core", false);
                // Here the address is four ushort elements (4 × 2 = 8 bytes), while the else
                // branch uses eight byte elements. Code that reads this entry has to expect either
                // element type.
                CoordExtendedAddress = new PIB(0x004A, typeof(ushort[]), 4, true, true, false, true, "", "core", false);
                CoordShortAddress = new PIB(0x004B, typeof(ushort), -1, true, true, false, true, "", "core", false);
                DSN = new PIB(0x004C, typeof(ushort), -1, true, true, false, true, "", "core", false);
                PromiscuousMode = new PIB(0x0051, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ShortAddress = new PIB(0x0053, typeof(ushort), -1, true, true, false, true, "0x{0:X4}", "core", false);
                // This table has no ExtendedAddress entry. Only the else branch defines one, as an
                // 8-element byte array.
                ExtendedAddress = null;
                // This is the only MAC ID the two tables share outside the counters, and its type
                // still changes (ushort here, byte in the else branch).
                HighPriorityWindowSize = new PIB(0x01000113, typeof(ushort), -1, true, true, false, true, "", "core", false);
                // The last argument is true only for Neighbor_Table and the three ADP tables, in
                // both branches, and false for every other entry.
                Neighbor_Table = new PIB(0x1B000100, typeof(byte[]), -1, true, false, true, true, "", "core", true);
                PAN_Coord_Short_Address = new PIB(0x007E, typeof(ushort), -1, true, true, false, true, "0x{0:X4}", "core", false);
                // The format has four placeholders, one for each of the four ushort elements
                // declared.
                PAN_Coord_Extended_Address = new PIB(0x007D, typeof(ushort[]), 4, true, true, false, true, "0x{0:X4}:{1:X4}:{2:X4}:{3:X4}", "core", false);
                // The tone mask keeps ID 15 in both tables, but the length argument is 12 here and
                // 14 in the else branch.
                ADP_Tone_Mask = new PIB(15, typeof(byte[]), 12, true, false, false, true, "", "core", false);

                // In this table the ADP IDs (2 to 30) all stay below the smallest MAC ID, 0x0040,
                // so an ID lookup cannot mix up the two groups.
                ADP_BroadcastLogEntryActiveTime = new PIB(2, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Maximum_Wait_Time_Between_Discoveries = new PIB(6, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_WaitTimeBetweenConflictFrames = new PIB(8, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_MaxNumberOfConflictFrames = new PIB(9, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_ActiveScanDuration = new PIB(10, typeof(ushort), -1, true, false, false, true, "", "core", false);

                ADP_Max_Hops = new PIB(16, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Net_Tranversal_Time = new PIB(18, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_RRT_TTL = new PIB(19, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Kr = new PIB(20, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Km = new PIB(21, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Kc = new PIB(22, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Kq = new PIB(23, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Kh = new PIB(24, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_RREQ_Retries = new PIB(25, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_RREQ_Retries_Wait = new PIB(26, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Weak_LQI_Value = new PIB(27, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Krt = new PIB(28, typeof(ushort), -1, true, false, false, true, "", "core", false);
                ADP_Spy_Mode = new PIB(30, typeof(ushort), -1, true, false, false, true, "", "core", false);

                // The format has six byte placeholders, matching the length argument 6, and each
                // pair of bytes is printed as one hex field.
                ADP_Broadcast_Log_Table = new PIB(11, typeof(byte[]), 6, true, false, false, true, "Src Address: 0x{0:X2}{1:X2}  Seq: 0x{2:X2}{3:X2}  TTL: 0x{4:X2}{5:X2}", "core", true);
                // Four placeholders for four bytes: two for the destination and two for the next
                // hop.
                ADP_Routing_Table = new PIB(12, typeof(byte[]), 4, true, false, false, true, "Dst Address: 0x{0:X2}{1:X2}  Next Hop: 0x{2:X2}{3:X2}", "core", true);
                ADP_Group_Table = new PIB(14, typeof(byte[]), 4, true, false, false, true, "Network Short Address: 0x{0:X2}{1:X2}", "core", true);

                // Max_Age_Time, Max_Neighbor_Valid_Time, ADP_Max_Join_Wait_Time,
                // ADP_Max_LBA_Attempts, ADP_Path_Discovery_Time, ADP_Use_New_GMK_Time and
                // ADP_Exp_Prec_GMK_Time do not exist in this table.
                Max_Age_Time = null;
                Max_Neighbor_Valid_Time = null;
                ADP_Max_Join_Wait_Time = null;
                ADP_Max_LBA_Attempts = null;
                ADP_Path_Discovery_Time = null;
                ADP_Use_New_GMK_Time = null;
                ADP_Exp_Prec_GMK_Time = null;
                // The key entries exist only in the newer table, so both are nulled here along
                // with the parameters listed above.
                ADP_PSK = null;
                ADP_GMK = null;
            }
            else
            {
                // The PAN coordinator address entries exist only in the older table, so they are
                // cleared here. A PIB object kept from the older branch no longer shows up in any
                // lookup.
                PAN_Coord_Short_Address = null;
                PAN_Coord_Extended_Address = null;

                ACK_WaitDurationMilliseconds = null;
                // In this table the neighbor table moves to ID 0x6B. That is still above every ADP
                // ID in this table (0 to 64), so IDs stay distinct.
                Neighbor_Table = new PIB(0x6B, typeof(byte[]), -1, true, false, true, true, "", "core", true);
                // Only this branch defines the symbol form of the ACK wait, as a single byte. The
                // milliseconds form was nulled just above.
                ACK_WaitDurationSymbols = new PIB(0x01000103, typeof(byte), -1, true, false, false, true, "", "core", false);
                // The counters keep their IDs but widen to uint.
                TX_DataPacketCount = new PIB(0x02000101, typeof(uint), -1, true, false, true, true, "", "core", false);
                RX_DataPacketCount = new PIB(0x02000102, typeof(uint), -1, true, false, true, true, "", "core", false);
                CSMA_FailCount = new PIB(0x02000103, typeof(uint), -1, true, false, true, true, "", "core", false);
                CSMA_CollisionCount = new PIB(0x02000104, typeof(uint), -1, true, false, true, true, "", "core", false);
                PAN_ConflictCount = new PIB(0x02000105, typeof(uint), -1, true, false, true, true, "", "core", false);
                BroadcastCount = new PIB(0x02000106, typeof(uint), -1, true, false, true, true, "", "core", false);
                MulticastCount = new PIB(0x02000107, typeof(uint), -1, true, false, true, true, "", "core", false);
                Bad_CRC_Count = new PIB(0x02000108, typeof(uint), -1, true, false, true, true, "", "core", false);
                TX_CmdPacketCount = new PIB(0x02000201, typeof(uint), -1, true, false, true, true, "", "core", false);
                RX_CmdPacketCount = new PIB(0x02000202, typeof(uint), -1, true, false, true, true, "", "core", false);
                // The MAC settings move to the 0x0100xxxx ID range, and most of them become single
                // bytes.
                MinBe = new PIB(0x0100010E, typeof(byte), -1, true, true, false, true, "", "core", false);
                MaxBe = new PIB(0x0100010A, typeof(byte), -1, true, true, false, true, "", "core", false);
                Max_CSMA_Backoffs = new PIB(0x0100010B, typeof(byte), -1, true, true, false, true, "", "core", false);
                MaxFrameRetries = new PIB(0x0100010D, typeof(byte), -1, true, true, false, true, "", "core", false);
                PAN_Id = new PIB(0x0100010F, typeof(ushort), -1, true, true, false, true, "0x{0:X4}", "core", false);
                BSN = new PIB(0x01000105, typeof(byte), -1, true, true, false, true, "", "core", false);
                // Eight byte elements here, against four ushort elements in the older table, for
                // the same 8 bytes in total.
                CoordExtendedAddress = new PIB(0x01000106, typeof(byte[]), 8, true, true, false, true, "", "core", false);
                CoordShortAddress = new PIB(0x01000107, typeof(ushort), -1, true, true, false, true, "", "core", false);
                DSN = new PIB(0x01000108, typeof(byte), -1, true, true, false, true, "", "core", false);
                PromiscuousMode = new PIB(0x01000115, typeof(byte), -1, true, true, false, true, "", "core", false);
                ShortAddress = new PIB(0x01000112, typeof(ushort), -1, true, true, false, true, "0x{0:X4}", "core", false);
                // ExtendedAddress is defined only in this branch. The older branch leaves it null.
                ExtendedAddress = new PIB(0x01000116, typeof(byte[]), 8, true, true, false, true, "", "core", false);
                HighPriorityWindowSize = new PIB(0x01000113, typeof(byte), -1, true, true, false, true, "", "core", false);
                // Max_Age_Time and Max_Neighbor_Valid_Time exist only in this table, as the
                // comment in the older branch notes.
                Max_Age_Time = new PIB(0x02000113, typeof(ushort), -1, true, true, false, true, "", "core", false);
                Max_Neighbor_Valid_Time = new PIB(0x02000114, typeof(ushort), -1, true, true, false, true, "", "core", false);

                // The tone mask length grows from 12 to 14, and the second boolean argument
                // changes from false to true.
                ADP_Tone_Mask = new PIB(15, typeof(byte[]), 14, true, true, false, true, "", "core", false);
                // Every ADP scalar in this branch has its second boolean argument set to true,
                // where the older branch has false, and several narrow from ushort to byte.
                ADP_BroadcastLogEntryActiveTime = new PIB(2, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_Maximum_Wait_Time_Between_Discoveries = new PIB(6, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_WaitTimeBetweenConflictFrames = new PIB(8, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_MaxNumberOfConflictFrames = new PIB(9, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_ActiveScanDuration = new PIB(10, typeof(byte), -1, true, true, false, true, "", "core", false);

                ADP_Max_Hops = new PIB(16, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Net_Tranversal_Time = new PIB(18, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_RRT_TTL = new PIB(19, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_Kr = new PIB(20, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Km = new PIB(21, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Kc = new PIB(22, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Kq = new PIB(23, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Kh = new PIB(24, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_RREQ_Retries = new PIB(25, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_RREQ_Retries_Wait = new PIB(26, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_Weak_LQI_Value = new PIB(27, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Krt = new PIB(28, typeof(byte), -1, true, true, false, true, "", "core", false);
                ADP_Spy_Mode = new PIB(30, typeof(byte), -1, true, true, false, true, "", "core", false);

                // PSK (ID 31) and GMK (ID 0) are 16-element byte arrays. Like the two GMK timing
                // entries below, their fourth boolean argument is false, unlike most other
                // entries.
                ADP_PSK = new PIB(31, typeof(byte[]), 16, true, false, false, false, "", "core", false);
                ADP_GMK = new PIB(0, typeof(byte[]), 16, true, false, false, false, "", "core", false);

                ADP_Max_Join_Wait_Time = new PIB(33, typeof(ushort), -1, true, true, false, true, "", "core", false);
                // ID 64 equals the ID the older table gives ACK_WaitDurationMilliseconds. That
                // property is null in this branch, so Get_PIB(64) reaches this entry only while
                // this table is active.
                ADP_Max_LBA_Attempts = new PIB(64, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_Path_Discovery_Time = new PIB(34, typeof(ushort), -1, true, true, false, true, "", "core", false);
                ADP_Use_New_GMK_Time = new PIB(35, typeof(ushort), -1, true, true, false, false, "", "core", false);
                ADP_Exp_Prec_GMK_Time = new PIB(36, typeof(ushort), -1, true, true, false, false, "", "core", false);

                // The broadcast log and routing table entries are the same in both branches.
                ADP_Broadcast_Log_Table = new PIB(11, typeof(byte[]), 6, true, false, false, true, "Src Address: 0x{0:X2}{1:X2}  Seq: 0x{2:X2}{3:X2}  TTL: 0x{4:X2}{5:X2}", "core", true);
                ADP_Routing_Table = new PIB(12, typeof(byte[]), 4, true, false, false, true, "Dst Address: 0x{0:X2}{1:X2}  Next Hop: 0x{2:X2}{3:X2}", "core", true);
                // This differs from the older group table entry only in its second boolean
                // argument, which is true here.
                ADP_Group_Table = new PIB(14, typeof(byte[]), 4, true, true, false, true, "Network Short Address: 0x{0:X2}{1:X2}", "core", true);
            }
        }

        // Get PIB Name
        public static string Get_PIB_Name(uint id)
        {
            // Stays "" when no non-null entry has the ID, so callers get an empty name rather than
            // null.
            string name = "";

            Type type = typeof(G3_MAC_PIB);
            // Type.GetProperties returns the public properties in no guaranteed order. If two
            // entries ever shared an ID, which name wins would depend on that order.
            System.Reflection.PropertyInfo[] properties = type.GetProperties();
            System.Reflection.PropertyInfo p;

            PIB pib;

            foreach (System.Reflection.PropertyInfo property in properties)
            {
                p = property;
                // Each property is static, so GetValue needs no target object and reads the
                // current field. The cast only works because every public property of this class
                // is a PIB; adding a public property of another type would throw
                // InvalidCastException here.
                pib = (PIB)p.GetValue(null, null);

                // Entries the active table leaves out are null and are skipped, so their IDs never
                // match.
                if (pib != null)
                {
                    if (pib.ID == id)
                    {
                        // Only the "ADP_" prefix is removed before formatting. For example,
                        // "ADP_Max_Hops" becomes "Max_Hops" and "Bad_CRC_Count" is passed
                        // unchanged.
                        name = Print.FormatCamelCase(property.Name.Replace("ADP_", ""));
                        // Stops at the first match, so the name comes from whichever matching
                        // property reflection lists first.
                        break;
                    }
                }
            }

            return name;
        }

        // Get PIB
        public static PIB Get_PIB(uint id)
        {
            // Returns the PIB object held in the property itself, so changes made to it are seen
            // by every other reader until the next version change replaces it.
            PIB _pib = null;

            Type type = typeof(G3_MAC_PIB);
            System.Reflection.PropertyInfo[] properties = type.GetProperties();
            System.Reflection.PropertyInfo p;

            foreach (System.Reflection.PropertyInfo property in properties)
            {
                p = property;
                // Reads each property afresh, so the result reflects the table selected most
                // recently.
                _pib = (PIB)p.GetValue(null, null);

                // Null entries are skipped before the ID test, so an ID that belongs only to the
                // other table gives null.
                if (_pib != null)
                    if (_pib.ID == id)
                        return _pib;
            }

            // No current entry has this ID.
            return null;
        }

        // Get PIBs from Attribute
        public static List<object> GetValidList(PIB_DataAttribute pa)
        {
            // Holds the matching PIB objects typed as object, in the order reflection lists the
            // properties.
            List<object> ls = new List<object>();

            PIB _pib = null;

            Type type = typeof(G3_MAC_PIB);
            System.Reflection.PropertyInfo[] pis = type.GetProperties();

            foreach (System.Reflection.PropertyInfo pi in pis)
            {
                // Uses the same cast as the other lookups, so it depends on every public property
                // being a PIB.
                _pib = (PIB)pi.GetValue(null, null);

                // Parameters absent from the active table never appear in the result.
                if (_pib == null)
                    continue;

                // An entry is added when any one of its four flags is set both on it and on pa.
                // Because of the else-if chain it is added at most once; for example, an entry
                // that is both Clearable and Setable, checked against a pa with both flags set,
                // appears a single time. If pa has none of the four flags set, the list comes back
                // empty.
                if (_pib.Clearable && pa.Clearable)
                {
                    ls.Add(_pib);
                }
                else if (_pib.Setable && pa.Setable)
                {
                    ls.Add(_pib);
                }
                else if (_pib.Display && pa.Display)
                {
                    ls.Add(_pib);
                }
                else if (_pib.ReadOnly && pa.ReadOnly)
                {
                    ls.Add(_pib);
                }
            }

            // The list is rebuilt on every call, so it follows the current firmware table. PIB
            // objects put in it earlier are not updated when the version changes.
            return ls;
        }
    }
}
