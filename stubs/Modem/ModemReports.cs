/*
 * Stand-in PLC modem (not part of the program), reports area: the counters the modem keeps of what
 * it sends and receives on the line, and the link-quality report (129) and channel synchronization
 * status (130) it sends at the interval the host asks for with Link_Quality_Control: mask bit 0x01
 * (reporting, 0x04 with the memory for it, as the scripts ask) or 0x02 (the PHY tests' CRC method)
 * turns both on, every ReportInterval seconds; a mask or interval of 0 stops them. The first reports
 * go out at once. The line has no noise: what arrives is counted as received without errors, at the
 * modulation set for the PHY; signal strength and noise are one fixed good level.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Modem
{
    public partial class Modem
    {
        const byte LinkQuality = 200;
        DateTime _onTime, _lastPacketTime;
        uint _packetsSinceOn, _packetsTransmitted;
        int _packetsSinceReport, _bytesSinceReport;

        [Reset]
        void ResetReports()
        {
            _onTime = _lastPacketTime = DateTime.Now;
            _packetsSinceOn = _packetsTransmitted = 0;
            _packetsSinceReport = _bytesSinceReport = 0;
        }

        void CountTransmitted()
        {
            _packetsTransmitted++;
        }

        void CountReceived(int length)
        {
            _lastPacketTime = DateTime.Now;
            _packetsSinceOn++;
            _packetsSinceReport++;
            _bytesSinceReport += length;
        }

        [Handles(typeof(Link_Quality_Control))]
        iBaseMessage[] LinkQualityControl(Link_Quality_Control request)
        {
            int period = request.ReportInterval * 1000;
            StopTimer("reports");
            if ((request.ControlMask & LinkQualityControlMask.Enable_Channel_Synch_and_Link_Quality_Report) == 0 || period == 0)
            {
                return new iBaseMessage[0];
            }
            _packetsSinceReport = _bytesSinceReport = 0;
            StartTimer("reports", period, () => Array.ForEach(Reports(period), Send));
            return Reports(period);
        }

        /// <summary>
        /// The reports, with what was received since the last ones.
        /// </summary>
        iBaseMessage[] Reports(int period)
        {
            Link_Quality_Report report = new Link_Quality_Report();
            // The sub-band layout the host reads for this family and firmware
            report.SubbandSNR = new SNR[(Information.Type == DeviceType.FLEX_Lite) ? 0
                : (FirmwareVersion >= 0x02000000 || Information.Type == DeviceType.P1901_2) ? 24 : (FirmwareVersion >= 0x01030100) ? 6 : 0];
            if (Information.Type == DeviceType.FLEX_Lite)
            {
                report.MessageBodyLength = 112 + 4;
            }
            report.RSSI = RSSI._90_dbuV;
            report.SNR = SNR._15_dB;
            for (int i = 0; i < report.SubbandSNR.Length; i++)
            {
                report.SubbandSNR[i] = SNR._15_dB;
            }
            int modulation = (int)TxModulation % report.PER.Length;
            report.TotalNumberOfPackets[modulation] = (ushort)_packetsSinceReport;
            report.TotalNumberBits[modulation] = (uint)_bytesSinceReport * 8;
            report.ReportPeriod = (uint)period;
            report.PhyActualDataRxRate = (uint)_bytesSinceReport * 8;
            report.PhyOntimeDataRate = (uint)((long)_bytesSinceReport * 8 * 1000 / period);
            TestCountsByModulation(report);
            _packetsSinceReport = _bytesSinceReport = 0;

            Channel_Synchronization_Status status = new Channel_Synchronization_Status();
            status.Origin = Origin.Device;
            status.TimeSinceLastPacket = (uint)(DateTime.Now - _lastPacketTime).TotalMilliseconds;
            status.TimeSinceOn = (uint)(DateTime.Now - _onTime).TotalMilliseconds;
            status.PacketsSinceOn = _packetsSinceOn;
            status.NumberOfPhyTxPackets = _packetsTransmitted;
            return new iBaseMessage[] { report, status };
        }
    }
}
