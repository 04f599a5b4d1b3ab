/*
 * Stand-in PLC modem (not part of the program), G3 PHY test area (the subband test windows): in TX
 * test mode (Set_G3_PHY_TX_Test_Parameters) the modem puts a test PPDU on the line every
 * Inter_PPDU_Time (in 10 us, at least 1 ms), as many as asked (0: until the test ends), sent with
 * the TX parameters set: modulation, tone mask and band. A modem of the same kind in RX test mode
 * (Set_G3_PHY_RX_Test_Parameters) receives it when its RX parameters have the same tone mask and
 * band, as a receiver decodes only the tones it listens to, and counts it at the PPDU's modulation;
 * its link-quality reports (ModemReports.cs) carry what arrived by modulation. Parameters never set
 * are the power-up ones (ROBO, Cenelec A).
 */
using System;
using System.Linq;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    /// <summary>
    /// A G3 PHY test PPDU on the line, with the TX parameters it was sent with.
    /// </summary>
    public class G3TestPPDU : TestPPDU
    {
        public G3_Modulation Modulation;
        public BandSelection Band;
        public string ToneMask;
    }

    public partial class Modem
    {
        // What the RX test received since the last report, by modulation (ROBO, BPSK, QPSK, 8PSK)
        readonly int[] _testPackets = new int[4], _testBytes = new int[4];

        /// <summary>
        /// The G3 PHY parameters of the type as last set, or as at power-up.
        /// </summary>
        T G3Parameters<T>(Set_Info_TLV_Id type) where T : Set_Information, new()
        {
            Set_Information set;
            T parameters = Settings.TryGetValue(type, out set) ? set as T : null;
            if (parameters == null)
            {
                parameters = new T();
                // At power-up the PHY uses the Cenelec A band: 36 tones from tone 23
                new byte[] { 0x17, 0x24, 0xFF, 0xFF, 0xFF, 0xFF, 0x0F }.CopyTo(((ToneMask)typeof(T).GetProperty("ToneMask").GetValue(parameters, null)).ToneMaskArray.Data, 0);
            }
            return parameters;
        }

        void StartG3TxTest(Set_G3_PHY_TX_Test_Parameters request)
        {
            int count = request.Number_PPDU;
            Phy.Flags |= PHY_Flags.TX_TEST_MODE_ON;
            StartTimer("PHY test", Math.Max(1, request.Inter_PPDU_Time / 100), () =>
            {
                Set_G3_PHY_TX_Parameters tx = G3Parameters<Set_G3_PHY_TX_Parameters>(Set_Info_TLV_Id.G3_PHY_TX);
                CountTransmitted();
                Line.Transmit(this, new G3TestPPDU { Length = request.PPDU_Length, Modulation = tx.Modulation, Band = tx.BandSelection, ToneMask = tx.ToneMask.ToString() });
                if (count > 0 && --count == 0)
                {
                    StopTest();
                }
            });
        }

        [FromLine(typeof(G3TestPPDU))]
        void G3TestReceived(Modem sender, G3TestPPDU ppdu)
        {
            Set_G3_PHY_RX_Parameters rx = G3Parameters<Set_G3_PHY_RX_Parameters>(Set_Info_TLV_Id.G3_PHY_RX);
            if (TransferKind == sender.TransferKind && (Phy.Flags & PHY_Flags.RX_TEST_MODE_ON) != 0
                && rx.BandSelection == ppdu.Band && rx.ToneMask.ToString() == ppdu.ToneMask)
            {
                CountReceived(ppdu.Length);
                _testPackets[(int)ppdu.Modulation % 4]++;
                _testBytes[(int)ppdu.Modulation % 4] += ppdu.Length;
            }
        }

        /// <summary>
        /// Puts what the RX test received since the last report in the report by modulation. The
        /// counts of the report are counted again from zero (also when the host turns reports on).
        /// </summary>
        void TestCountsByModulation(Link_Quality_Report report)
        {
            if (_packetsSinceReport > 0 && _testPackets.Sum() > 0)
            {
                Array.Clear(report.TotalNumberOfPackets, 0, report.TotalNumberOfPackets.Length);
                Array.Clear(report.TotalNumberBits, 0, report.TotalNumberBits.Length);
                for (int i = 0; i < _testPackets.Length; i++)
                {
                    report.TotalNumberOfPackets[i] = (ushort)_testPackets[i];
                    report.TotalNumberBits[i] = (uint)_testBytes[i] * 8;
                }
            }
            Array.Clear(_testPackets, 0, _testPackets.Length);
            Array.Clear(_testBytes, 0, _testBytes.Length);
        }
    }
}
