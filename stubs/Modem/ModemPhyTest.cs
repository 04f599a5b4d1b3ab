/*
 * Stand-in PLC modem (not part of the program), PHY area: the PHY parameters the modem keeps (what
 * the host sets is what Request_PHY_Parameters reads back; Get_Info in ModemInfo.cs) and
 * the PHY test modes. In TX test mode the modem puts a test PPDU on the line every 100 ms (as many
 * as asked, or until reset), which the other modems count as received; the test flags show in the
 * PHY parameters. A reset (Request_Shut_Down) ends the test.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    /// <summary>
    /// A PHY test PPDU on the line.
    /// </summary>
    public class TestPPDU
    {
        public int Length;
    }

    public partial class Modem
    {
        /// <summary>
        /// The PHY parameters as the modem reports them.
        /// </summary>
        public PHY_Parameters Phy { get; private set; }

        ModulationType TxModulation
        {
            get { return Phy.Modulation; }
        }

        [Reset]
        void ResetPhy()
        {
            Phy = (PHY_Parameters)new Request_PHY_Parameters().Response()[0];
            Phy.Flags &= ~(PHY_Flags.TX_TEST_MODE_ON | PHY_Flags.RX_TEST_MODE_ON);
            if (Family == ModemFamily.FLEX_LITE)
            {
                // D8PSK is PRIME's alone (TX_Modulation_Type); FLEX LITE starts at DBPSK
                Phy.Modulation = ModulationType.DBPSK;
            }
        }

        [Handles(typeof(Request_PHY_Parameters))]
        iBaseMessage[] PhyParameters(Request_PHY_Parameters request)
        {
            return new iBaseMessage[] { Phy };
        }

        [Handles(typeof(Set_PHY_TX_Parameters))]
        iBaseMessage[] SetPhyTx(Set_PHY_TX_Parameters request)
        {
            Phy.Modulation = request.Modulation;
            Phy.TransmitLevel = request.TransmitLevel;
            Phy.Flags = (Phy.Flags & ~(PHY_Flags.FEC_ON | PHY_Flags.TX_ROBO_Mode | PHY_Flags.PRM_OR_TMR)) | (PHY_Flags)request.Flags;
            return request.Response();
        }

        [Handles(typeof(Set_PHY_RX_Parameters))]
        iBaseMessage[] SetPhyRx(Set_PHY_RX_Parameters request)
        {
            Phy.GainValue = request.Gain;
            Phy.Flags = (Phy.Flags & ~(PHY_Flags.AGC_ON | PHY_Flags.RX_ROBO_Mode)) | ((PHY_Flags)request.Flags & (PHY_Flags.AGC_ON | PHY_Flags.RX_ROBO_Mode));
            return request.Response();
        }

        [Handles(typeof(Set_PHY_TX_Test_Mode))]
        iBaseMessage[] SetPhyTxTest(Set_PHY_TX_Test_Mode request)
        {
            Phy.Modulation = request.Modulation;
            Phy.PPDU_Length = request.PPDU_Length;
            Phy.Number_Of_PPDU = request.Number_Of_PPDU;
            StartTxTest(request.PPDU_Length, request.Number_Of_PPDU);
            return request.Response();
        }

        [Handles(typeof(Set_PHY_RX_Test_Mode))]
        iBaseMessage[] SetPhyRxTest(Set_PHY_RX_Test_Mode request)
        {
            Phy.Flags |= PHY_Flags.RX_TEST_MODE_ON;
            return request.Response();
        }

        /// <summary>
        /// The PRIME TX parameters set as information also set the modulation reported.
        /// </summary>
        [Handles(typeof(Set_PRIME_PHY_TX_Parameters))]
        iBaseMessage[] SetPrimePhyTx(Set_PRIME_PHY_TX_Parameters request)
        {
            Phy.Modulation = (ModulationType)request.Modulation;
            Phy.TransmitLevel = request.TransmitLevel;
            return SetInformation(request);
        }

        /// <summary>
        /// The G3 and P1901.2 test modes, set as information.
        /// </summary>
        [Handles(typeof(Set_G3_PHY_TX_Test_Parameters))]
        iBaseMessage[] SetG3PhyTxTest(Set_G3_PHY_TX_Test_Parameters request)
        {
            if (request.TestMode == TestMode.Enabled)
            {
                StartG3TxTest(request);
            }
            else
            {
                StopTest();
            }
            return SetInformation(request);
        }

        [Handles(typeof(Set_G3_PHY_RX_Test_Parameters))]
        iBaseMessage[] SetG3PhyRxTest(Set_G3_PHY_RX_Test_Parameters request)
        {
            Phy.Flags = (request.TestMode == TestMode.Enabled) ? Phy.Flags | PHY_Flags.RX_TEST_MODE_ON : Phy.Flags & ~PHY_Flags.RX_TEST_MODE_ON;
            return SetInformation(request);
        }

        void StartTxTest(int length, int count)
        {
            Phy.Flags |= PHY_Flags.TX_TEST_MODE_ON;
            StartTimer("PHY test", 100, () =>
            {
                CountTransmitted();
                Line.Transmit(this, new TestPPDU { Length = length });
                if (count > 0 && --count == 0)
                {
                    StopTest();
                }
            });
        }

        void StopTest()
        {
            StopTimer("PHY test");
            Phy.Flags &= ~PHY_Flags.TX_TEST_MODE_ON;
        }

        [FromLine(typeof(TestPPDU))]
        void TestReceived(Modem sender, TestPPDU ppdu)
        {
            if (TransferKind == sender.TransferKind)
            {
                CountReceived(ppdu.Length);
            }
        }
    }
}
