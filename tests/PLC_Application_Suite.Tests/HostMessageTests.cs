/*
 * Each test builds a host message, turns it into a serial frame, reads the frame's header for its
 * extended id and lets MessageFactory pick the class to decode it into, then checks the class and
 * the fields that came back. The static constructor registers the program's factories once, before
 * any test decodes. Several tests set static state first, such as BaseMessage.PLC_Type,
 * BaseMessage.FirmwareVersion and Data_Transfer.DataTransferMode, because the same id decodes into
 * a different class for each family and mode. That state is shared across tests, and the tests in
 * this class run one after another because xunit runs a single class's tests in sequence.
 */
using System;
using System.IO;
using System.Linq;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Xunit;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// Host messages made by the program decode, through the factories Program.RegisterMessages
    /// registers, into the class the waiting code expects.
    /// </summary>
    public class HostMessageTests
    {
        static HostMessageTests()
        {
            // The runtime runs a static constructor once, before the class is first used, so the
            // factories are in place before any frame reaches MessageFactory.
            System_GUI.Program.RegisterMessages();
        }

        /// <summary>
        /// MakeMessage writes the body into the stream, and MakeSerialMessage wraps that body into
        /// the full frame that the tests decode or corrupt.
        /// </summary>
        static byte[] Frame(iBaseMessage message)
        {
            MemoryStream ms = new MemoryStream();
            message.MakeMessage(ms);
            return message.MakeSerialMessage(ms);
        }

        static iBaseMessage Decode(byte[] frame)
        {
            // The header is parsed at offset 0 only to get ExtendedId, and the factory then
            // decodes the whole frame from offset 0 into whichever class is registered for that
            // id.
            return MessageFactory.Instance.GetMessage(frame, 0, new PLC_MessageHeader(frame, 0).ExtendedId);
        }

        static T RoundTrip<T>(iBaseMessage message) where T : iBaseMessage
        {
            // xunit's IsType needs the exact type, not a subclass, so a factory that decodes into
            // a sibling or base class makes the test fail here. The cast result is returned so
            // callers can check its fields.
            return Assert.IsType<T>(Decode(Frame(message)));
        }

        // A status reply with no status field (body = the two CRCs only)
        static byte[] EmptyStatusReply(byte id)
        {
            // The header's third byte is 4 here, while the body is only the four CRC bytes. The
            // two trailing zeros stay zero.
            byte[] frame = { id, 0x40, 4, 0, 0, 0, 0, 0 };
            // BitConverter writes the CRC16 of the four header bytes in the machine's byte order
            // into bytes 4 and 5.
            BitConverter.GetBytes(HostBaseMessage.CRC16(frame, 0, 4)).CopyTo(frame, 4);
            return frame;
        }

        [Fact]
        public void SystemInformationRepliesDecodeIntoTheirFamilyClass()
        {
            System_Information_G3 g3 = new System_Information_G3 { Type = DeviceType.G3, COH = CoherentModulation.On, HardwareRevision = 0x0245 };
            // Setting Major reads back as the last of the four Firmware_Version bytes, for example
            // 5 becomes {0, 0, 0, 5}.
            g3.Major = 5;
            g3.LongAddress[7] = 0x42;
            System_Information_G3 g3Read = RoundTrip<System_Information_G3>(g3);
            Assert.Equal(new byte[] { 0, 0, 0, 5 }, g3Read.Firmware_Version);
            Assert.Equal(0x42, g3Read.LongAddress[7]);
            Assert.Equal(CoherentModulation.On, g3Read.COH);
            Assert.Equal(0x0245, g3Read.HardwareRevision);
            // Decoding a G3 system information reply records its family in the static
            // System_Information.DeviceType, which later code can read without the message.
            Assert.Equal(DeviceType.G3, System_Information.DeviceType);

            System_Information_LITE lite = new System_Information_LITE { Type = DeviceType.FLEX_Lite, AddressSize = 2, Address3 = 0x1234, DataPort = Port.SCI_B };
            System_Information_LITE liteRead = RoundTrip<System_Information_LITE>(lite);
            Assert.Equal(0x1234u, liteRead.Address3);
            Assert.Equal(Port.SCI_B, liteRead.DataPort);
            // A LITE reply records its family in StealthDeviceType instead of DeviceType.
            Assert.Equal(DeviceType.FLEX_Lite, System_Information.StealthDeviceType);

            // The request has no fields to compare, so reaching the right class is the whole
            // check.
            RoundTrip<Request_System_Information>(new Request_System_Information());
        }

        [Fact]
        public void G3MacPibGetSetAndClearDecodeWhateverFactoryWon()
        {
            // The PIB messages decode by family, so PLC_Type must be set before any frame here is
            // decoded.
            BaseMessage.PLC_Type = DeviceType.G3;
            Request_G3_MAC_PIB request = new Request_G3_MAC_PIB { PIB_ID = G3_MAC_PIB.ADP_Max_Hops.ID };
            Assert.Equal(request.PIB_ID, RoundTrip<Request_G3_MAC_PIB>(request).PIB_ID);
            // Response() returns the replies the request expects, and the first of these is a
            // G3_MAC_PIB_Reply for the same PIB.
            G3_MAC_PIB_Reply reply = (G3_MAC_PIB_Reply)request.Response()[0];
            Assert.Equal(request.PIB_ID, RoundTrip<G3_MAC_PIB_Reply>(reply).MAC_PIB_TLV.PIB);

            Set_G3_MAC_PIB set = new Set_G3_MAC_PIB { G3_MAC_TLV = new G3_MAC_PIB_TLV(G3_MAC_PIB.ADP_Max_Hops, 7) };
            Assert.Equal(7, RoundTrip<Set_G3_MAC_PIB>(set).G3_MAC_TLV.Value[0]);
            // The value is as long as the PIB, not the 8 bytes of the number it came from
            Assert.Equal(G3_MAC_PIB.ADP_Max_Hops.Length, set.G3_MAC_TLV.Value.Length);
            // Get_PIB returns null for an id it does not know, here 0xFFFF.
            Assert.Null(G3_MAC_PIB.Get_PIB(0xFFFF));
            // A set is answered by a Status_Reply, and its Id of 13 is what EmptyStatusReply(13)
            // builds by hand on the next line.
            Assert.Equal(13u, RoundTrip<Status_Reply>(set.Response()[0]).Id);
            Assert.IsType<Status_Reply>(Decode(EmptyStatusReply(13)));

            Assert.Equal(request.PIB_ID, RoundTrip<Clear_G3_MAC_PIB>(new Clear_G3_MAC_PIB { PIB_ID = request.PIB_ID }).PIB_ID);

            // A routing-table read past the table's end carries its status and no value
            G3_MAC_PIB_Reply pastEnd = new G3_MAC_PIB_Reply { Status = StatusCode.ADP_Index_Past_End_Of_Array, MAC_PIB_TLV = new G3_MAC_PIB_TLV(G3_MAC_PIB.ADP_Routing_Table, new ByteArray(0)) };
            // A reply for the routing table decodes into G3_MAC_PIB_RoutingTable rather than the
            // generic reply class, even when it carries only a status and an empty value.
            Assert.Equal(StatusCode.ADP_Index_Past_End_Of_Array, RoundTrip<G3_MAC_PIB_RoutingTable>(pastEnd).Status);
            G3_MAC_PIB_RoutingTable entry = new G3_MAC_PIB_RoutingTable { PIB_Id = G3_MAC_PIB.ADP_Routing_Table.ID, MAC_PIB_TLV = new G3_MAC_PIB_TLV(), DestinationAddress = 0x1234, NextHop = 2 };
            Assert.Equal(0x1234, RoundTrip<G3_MAC_PIB_RoutingTable>(entry).DestinationAddress);
        }

        [Fact]
        public void PrimeMacAndPhyPibMessagesDecode()
        {
            // The PRIME family selects the PRIME MAC and PHY PIB classes for the frames below.
            BaseMessage.PLC_Type = DeviceType.PRIME_LLC_Convergence;
            Request_MAC_PIB request = new Request_MAC_PIB();
            request.AttributeIds.Add(MAC_PIB.Max_Promotion_PDU);
            Assert.Equal(request.AttributeIds, RoundTrip<Request_MAC_PIB>(request).AttributeIds);
            Clear_MAC_PIB clear = new Clear_MAC_PIB();
            clear.AttributeIds.Add(MAC_PIB.Beacons_Per_Frame);
            Assert.Equal(clear.AttributeIds, RoundTrip<Clear_MAC_PIB>(clear).AttributeIds);

            MAC_PIB_Reply reply = new MAC_PIB_Reply();
            reply.TLV_List.Add(new MAC_PIB_TLV(MAC_PIB.Max_Promotion_PDU, (ushort)3));
            Assert.Equal(3, RoundTrip<MAC_PIB_Reply>(reply).TLV_List[0].UINT16);
            Set_MAC_PIB set = new Set_MAC_PIB();
            set.MAC_TLV_List.Add(new MAC_PIB_TLV(MAC_PIB.Beacons_Per_Frame, (byte)2));
            Assert.Equal(2, RoundTrip<Set_MAC_PIB>(set).MAC_TLV_List[0].Value[0]);

            // The tables' XML puts the count inside the list, as their XmlFormat does
            foreach (MAC_PIB table in new[] { MAC_PIB.Mcast_Entries_Count, MAC_PIB.PHY_Comm })
            {
                MAC_PIB_Reply rows = new MAC_PIB_Reply();
                rows.TLV_List.Add(new MAC_PIB_TLV { PIB = table, Length = 42, Value = new byte[42] });
                // The test decodes through the factory and casts to the generic reply class, then
                // checks only the XML prefix for each table PIB given a 42-byte value.
                Assert.StartsWith("<list>\r\n<count>", ((MAC_PIB_Reply)Decode(Frame(rows))).ToXML());
            }

            Request_PHY_PIB phy = new Request_PHY_PIB();
            phy.AttributeIds.Add(PHY_PIB.TX_Drop_Count);
            phy.AttributeIds.Add(PHY_PIB.RX_Drop_Count);
            Assert.Equal(phy.AttributeIds, RoundTrip<Request_PHY_PIB>(phy).AttributeIds);
            // Response() builds one TLV per requested attribute, in request order, and the decoded
            // reply keeps that order.
            PHY_PIB_Reply phyReply = RoundTrip<PHY_PIB_Reply>(phy.Response()[0]);
            Assert.Equal(new[] { PHY_PIB.TX_Drop_Count, PHY_PIB.RX_Drop_Count }, phyReply.TLV_List.Select(t => t.PHY_PIB).ToArray());
            Assert.Equal("1", phyReply.TLV_List[1].ConvertToString());
        }

        [Fact]
        public void LoadSystemConfigDecodesEachBlockAndItsStatusReply()
        {
            Load_System_Config config = new Load_System_Config();
            config.ConfigurationList.Add(new Load_Port_Configuration { DataPort = Port.SCI_B });
            Load_G3_Configuration g3 = new Load_G3_Configuration();
            g3.LongAddress[0] = 0x11;
            config.ConfigurationList.Add(g3);
            Load_System_Config read = RoundTrip<Load_System_Config>(config);
            Assert.Equal(Port.SCI_B, Assert.IsType<Load_Port_Configuration>(read.ConfigurationList[0]).DataPort);
            Assert.Equal(0x11, Assert.IsType<Load_G3_Configuration>(read.ConfigurationList[1]).LongAddress[0]);

            // A single Load_Port_Configuration frame decodes as a Load_System_Config whose list
            // holds just that one block.
            Assert.Single(RoundTrip<Load_System_Config>(new Load_Port_Configuration()).ConfigurationList);
            Assert.Equal(StatusCode.Success, RoundTrip<Status_Reply>(config.Response()[0]).Status);

            // Older FLEX_190 firmware's length stays 14 when the block is sent again
            DeviceType type = BaseMessage.PLC_Type;
            // The family and firmware are saved so the finally block can put them back, even when
            // an assertion fails, and the tests after this one still see the values they started
            // with.
            uint firmware = BaseMessage.FirmwareVersion;
            try
            {
                BaseMessage.PLC_Type = DeviceType.FLEX_190;
                BaseMessage.FirmwareVersion = 0x01000000;
                Load_G3_Configuration old = new Load_G3_Configuration();
                // The block is framed once here, and RoundTrip frames it a second time, so the
                // check on the next line covers a block that is sent again.
                Frame(old);
                Assert.Equal(14, Assert.IsType<Load_G3_Configuration>(RoundTrip<Load_System_Config>(old).ConfigurationList[0]).Length);
            }
            finally
            {
                BaseMessage.PLC_Type = type;
                BaseMessage.FirmwareVersion = firmware;
            }
        }

        [Fact]
        public void GetAndSetInfoTlvsDecodeByTypeAndFamily()
        {
            // Get_Info TLVs decode by TLV id and by family, so the G3 family is set before the G3
            // parameter classes are used.
            BaseMessage.PLC_Type = DeviceType.G3;
            Assert.Equal(Get_Info_TLV_Id.G3_PHY_RX, RoundTrip<Get_Info_Request>(new Get_Info_Request { TLV_Id = Get_Info_TLV_Id.G3_PHY_RX }).TLV_Id);
            Get_G3_PHY_TX_Parameters tx = new Get_G3_PHY_TX_Parameters { Modulation = G3_Modulation.QPSK, TransmitLevel = 9, BandSelection = BandSelection.FCC };
            Get_G3_PHY_TX_Parameters txRead = RoundTrip<Get_G3_PHY_TX_Parameters>(tx);
            Assert.Equal(9, txRead.TransmitLevel);
            Assert.Equal(BandSelection.FCC, txRead.BandSelection);
            Assert.Equal(0x1234, RoundTrip<Get_VendorProductId>(new Get_VendorProductId { VendorId = 0x1234 }).VendorId);

            BaseMessage.PLC_Type = DeviceType.P1901_2;
            // The same G3 TX parameters object framed again decodes, under P1901_2, into the
            // P1901.2 class, and its modulation reads back as the P1901.2 QPSK value.
            Assert.Equal(P19012_Modulation.QPSK, RoundTrip<Get_P19012_PHY_TX_Parameters>(tx).Modulation);
            Set_G3_PHY_RX_Parameters rx = new Set_G3_PHY_RX_Parameters { AGC = AGC.On, Gain = RX_GAIN._9_dB };
            Assert.Equal(RX_GAIN._9_dB, RoundTrip<Set_G3_PHY_RX_Parameters>(rx).Gain);
        }

        [Fact]
        public void DataTransfersDecodeByFamilyModeAndDirection()
        {
            BaseMessage.PLC_Type = DeviceType.G3;
            // Which data-transfer class a frame decodes into depends on both PLC_Type and the
            // static DataTransferMode, so both are set before each group.
            Data_Transfer.DataTransferMode = DataTransferMode.Push_Mode_G3;
            Data_Transfer_Request_G3 request = new Data_Transfer_Request_G3 { NSDU_Handle = 5, Data = new byte[] { 1, 2, 3 } };
            Assert.Equal(5, RoundTrip<Data_Transfer_Request_G3>(request).NSDU_Handle);
            // Only the confirm's class is checked, not its fields.
            Assert.IsType<Data_Transfer_Confirm_G3>(Decode(Frame(request.Response()[0])));
            Data_Transfer_Indication_G3 indication = new Data_Transfer_Indication_G3 { Origin = Origin.Device, LinkQualityIndicator = 9, Data = new byte[] { 4, 5 } };
            Data_Transfer_Indication_G3 indicationRead = RoundTrip<Data_Transfer_Indication_G3>(indication);
            Assert.Equal(new byte[] { 4, 5 }, indicationRead.Data);
            Assert.Equal(9, indicationRead.LinkQualityIndicator);

            BaseMessage.PLC_Type = DeviceType.PRIME_LLC_Convergence;
            Data_Transfer.DataTransferMode = DataTransferMode.Push_Mode_PRIME;
            Data_Transfer_Request_PRIME prime = new Data_Transfer_Request_PRIME { Mode = PRIME_PushMode.DataTransferRequest, DestinationAddress = 0x22, Data = new byte[] { 7 } };
            Assert.Equal(0x22, RoundTrip<Data_Transfer_Request_PRIME>(prime).DestinationAddress);
            RoundTrip<Data_Transfer_Confirm_PRIME>(prime.Response()[0]);

            BaseMessage.PLC_Type = DeviceType.FLEX_Lite;
            Data_Transfer_LITE lite = new Data_Transfer_LITE { Mode = PRIME_PushMode.DataTransferRequest, Data = new byte[] { 8, 9 } };
            Assert.Equal(new byte[] { 8, 9 }, RoundTrip<Data_Transfer_LITE>(lite).Data.Data);
            RoundTrip<Data_Transfer_Confirm_LITE>(lite.Response()[0]);

            BaseMessage.PLC_Type = DeviceType.G3;
            // In MAC mode the reply decodes into Data_Transfer_Reply_MAC_Mode, and its status
            // survives the round trip.
            Data_Transfer.DataTransferMode = DataTransferMode.MAC;
            Data_Transfer_Reply_MAC_Mode macReply = new Data_Transfer_Reply_MAC_Mode { Status = StatusCode.ADP_Index_Past_End_Of_Array };
            Assert.Equal(StatusCode.ADP_Index_Past_End_Of_Array, RoundTrip<Data_Transfer_Reply_MAC_Mode>(macReply).Status);
        }

        [Fact]
        public void FirmwareFlashAndUploadDecodeInBothDirections()
        {
            Firmware_Flash flash = new Firmware_Flash { PacketNumber = 3, PayloadType = PayloadType.Binary, Payload = new byte[] { 1, 2, 3, 4 } };
            Firmware_Flash flashRead = RoundTrip<Firmware_Flash>(flash);
            Assert.Equal(flash.Payload, flashRead.Payload);
            Assert.Equal(PayloadType.Binary, flashRead.PayloadType);
            Assert.Equal(3, RoundTrip<Firmware_Flash_Reply>(flash.Response()[0]).PacketNumber);

            Assert.Equal(2, RoundTrip<Firmware_Flash_Upload>(new Firmware_Flash_Upload { PacketNumber = 2 }).PacketNumber);
            // Decoding packet 0 of an upload reply stores its Address in the static
            // NumberOfBlocks, which the next line reads back as 40.
            RoundTrip<Firmware_Flash_Upload_Reply>(new Firmware_Flash_Upload_Reply { PacketNumber = 0, Address = 40 });
            Assert.Equal(40u, Firmware_Flash_Upload_Reply.NumberOfBlocks);
            Firmware_Flash_Upload_Reply upload = new Firmware_Flash_Upload_Reply { PacketNumber = 1, Status = UploadStatus.upload_last_packet, Address = 0x100, Payload = new byte[] { 9, 9 } };
            Firmware_Flash_Upload_Reply uploadRead = RoundTrip<Firmware_Flash_Upload_Reply>(upload);
            Assert.Equal(upload.Payload, uploadRead.Payload);
            Assert.Equal(UploadStatus.upload_last_packet, uploadRead.Status);
        }

        [Fact]
        public void ShutdownUnregisterAndTheirStatusRepliesDecode()
        {
            Request_Shut_Down shutDown = new Request_Shut_Down { ResetType = ResetType.Soft_Shutdown };
            Assert.Equal(ResetType.Soft_Shutdown, RoundTrip<Request_Shut_Down>(shutDown).ResetType);
            Status_Reply status = (Status_Reply)shutDown.Response()[0];
            status.Status = StatusCode.Invalid_Parameter;
            Assert.Equal(StatusCode.Invalid_Parameter, RoundTrip<Status_Reply>(status).Status);

            RoundTrip<Network_Unregister>(new Network_Unregister());
            Assert.Equal(StatusCode.Success, Assert.IsType<Status_Reply>(Decode(EmptyStatusReply(9))).Status);
        }

        [Fact]
        public void MessagesMadeHereDecodeAsTheyWereMade()
        {
            // A log event of debug level 0: the level is the event value's low 4 bits, the id above
            LogEvent log = new LogEvent { EventId = 0x123, TimeTag = 7 };
            // Each message here is decoded with its own frame constructor at offset 0, not through
            // MessageFactory.
            LogEvent logRead = new LogEvent(Frame(log), 0);
            Assert.Equal(new[] { 0, 0x123 }, new int[] { logRead.DebugLevel, logRead.EventId });

            G3_MAC_PIB_RREQ_RetriesWaitTime wait = new G3_MAC_PIB_RREQ_RetriesWaitTime { PIB_Id = G3_MAC_PIB.ADP_RREQ_Retries_Wait.ID, WaitTime = 300 };
            // The wait time reads back as 300 after a round trip through the frame constructor.
            Assert.Equal(300, new G3_MAC_PIB_RREQ_RetriesWaitTime(Frame(wait), 0).WaitTime);

            CalraVan.Messages.PRIME_SetPIBResponse response = new CalraVan.Messages.PRIME_SetPIBResponse { Status = 5 };
            // The response is read back through its (frame, offset) constructor, and Status 5
            // survives the trip.
            Assert.Equal(5, new CalraVan.Messages.PRIME_SetPIBResponse(Frame(response), 0).Status);
        }

        /// <summary>
        /// -1 leaves the frame intact. Bytes 4 and 5 hold the header CRC, as EmptyStatusReply lays
        /// out, and byte 12 lies in the body past both CRCs.
        /// </summary>
        [Theory]
        [InlineData(-1, StatusCode.Success)]
        [InlineData(4, StatusCode.Header_CRC_Error)]
        [InlineData(5, StatusCode.Header_CRC_Error)]
        [InlineData(12, StatusCode.Payload_CRC_Error)]
        public void AFrameWithABadCrcIsToldApart(int corruptedByte, StatusCode expected)
        {
            Set_PRIME_PHY_TX_Parameters set = new Set_PRIME_PHY_TX_Parameters();
            byte[] frame = Frame(set);
            if (corruptedByte >= 0)
            {
                // Incrementing a byte always changes it, since a byte of 255 wraps to 0, so the
                // CRC over it no longer matches.
                frame[corruptedByte]++;
            }
            // A frame that fails its CRC check still decodes into its class, and CRC_Status tells
            // which check failed.
            Assert.Equal(expected, Assert.IsType<Set_PRIME_PHY_TX_Parameters>(Decode(frame)).CRC_Status);
        }
    }
}
