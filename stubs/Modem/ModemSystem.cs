/*
 * Stand-in PLC modem (not part of the program), system area: who the modem is (family, EUI and
 * firmware version from the command line), the system information it reports, which the
 * configuration loaded by the host is written into (so what is set is read back), the set
 * information values kept by type, and shutdown/reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    /// <summary>
    /// The families the stand-in plays; a PRIME modem's convergence layer chooses its system
    /// information.
    /// </summary>
    public enum ModemFamily { G3, PRIME_LLC, PRIME_IPv4, PRIME_IPv6, FLEX_LITE, P1901_2, CHANNEL_ANALYZER, PRIME = PRIME_LLC }

    public partial class Modem
    {
        public ModemFamily Family { get; private set; }
        public ByteArray EUI { get; private set; }
        public uint FirmwareVersion { get; private set; }

        /// <summary>
        /// What the modem reports as its system information, with the configuration loaded.
        /// </summary>
        public System_Information Information { get; private set; }

        /// <summary>
        /// The last configuration block loaded of each class.
        /// </summary>
        public Dictionary<Type, iLoad_System_Config> Configuration { get; private set; }

        /// <summary>
        /// The last Set_Information received of each type.
        /// </summary>
        public Dictionary<Set_Info_TLV_Id, Set_Information> Settings { get; private set; }

        [Reset]
        void ResetSystem()
        {
            Configuration = new Dictionary<Type, iLoad_System_Config>();
            Settings = new Dictionary<Set_Info_TLV_Id, Set_Information>();
            switch (Family)
            {
                case ModemFamily.PRIME_LLC:
                    Information = new System_Information_PRIME_LLC { Type = DeviceType.PRIME_LLC_Convergence };
                    break;
                case ModemFamily.PRIME_IPv4:
                    Information = new System_Information_PRIME_IPv4 { Type = DeviceType.PRIME_IP_Convergence };
                    break;
                case ModemFamily.PRIME_IPv6:
                    Information = new System_Information_PRIME_IPv6 { Type = DeviceType.PRIME_IP_Convergence, IP_Flag = IPFlag.IPv6 };
                    break;
                case ModemFamily.FLEX_LITE:
                    // Addresses of one byte, as the host's address mask has by default
                    Information = new System_Information_LITE { Type = DeviceType.FLEX_Lite, AddressSize = 1 };
                    break;
                default:
                    // The G3 long address is the EUI-64 made from the EUI-48
                    Information = new SystemInformationG3
                    {
                        Type = (Family == ModemFamily.P1901_2) ? DeviceType.P1901_2 : DeviceType.G3,
                        LongAddress = new ByteArray(EUI[0], EUI[1], EUI[2], 0xFF, 0xFE, EUI[3], EUI[4], EUI[5])
                    };
                    break;
            }
            if (Family == ModemFamily.CHANNEL_ANALYZER)
            {
                // The G3 system information (its settings are P1901.2 set information TLVs); ModemAnalyzer.cs
                Information.Type = DeviceType.CHANNEL_ANALYZER;
                Information.Mode = DeviceMode.Channel_Analyzer;
            }
            Information.Firmware_Version = BitConverter.GetBytes(FirmwareVersion);
            string serialNumber = BitConverter.ToString(EUI).Replace("-", "");
            Information.PLC_SerialNumberLength = (ushort)serialNumber.Length;
            Encoding.ASCII.GetBytes(serialNumber).CopyTo(Information.PLC_SerialNumber.Data, 0);
            Information.HardwareRevision = 'D';
            Information.EUI = new ByteArray(EUI);
        }

        [Handles(typeof(Request_System_Information))]
        iBaseMessage[] SystemInformation(Request_System_Information request)
        {
            return new iBaseMessage[] { Information };
        }

        [Handles(typeof(Load_System_Config))]
        iBaseMessage[] LoadSystemConfig(Load_System_Config request)
        {
            foreach (iLoad_System_Config block in request.ConfigurationList)
            {
                Configuration[block.GetType()] = block;
                Load(block);
            }
            return new iBaseMessage[] { new Status_Reply(request.Id) };
        }

        /// <summary>
        /// Writes a configuration block into the system information where it has a field there.
        /// </summary>
        void Load(iLoad_System_Config block)
        {
            Load_Port_Configuration ports = block as Load_Port_Configuration;
            Load_Configuration system = block as Load_Configuration;
            Load_G3_Configuration g3 = block as Load_G3_Configuration;
            Load_PRIME_PHY_Configuration phy = block as Load_PRIME_PHY_Configuration;
            Load_PRIME_MAC_Configuration mac = block as Load_PRIME_MAC_Configuration;
            Load_LLC_Configuration llc = block as Load_LLC_Configuration;
            Load_PLC_Lite_Address_Mask lite = block as Load_PLC_Lite_Address_Mask;
            System_Information_G3 g3Information = Information as System_Information_G3;
            System_Information_PRIME_LLC llcInformation = Information as System_Information_PRIME_LLC;
            System_Information_LITE liteInformation = Information as System_Information_LITE;
            if (ports != null)
            {
                Information.DataPort = ports.DataPort;
                Information.DiagPort = ports.DiagPort;
            }
            if (system != null)
            {
                Information.PLC_SerialNumberLength = system.SerialNumberLength;
                Information.PLC_SerialNumber = new ByteArray(system.SerialNumber);
                Information.EUI = new ByteArray(system.EUI);
                Information.Mode = system.DeviceMode;
                Information.ApplyRpy = system.AppyReply;
                Information.AutoMode = system.AutoMode;
            }
            if (g3 != null)
            {
                Information.COH = g3.COH;
                Information.TMR = g3.TMR;
                if (g3Information != null)
                {
                    g3Information.LongAddress = new ByteArray(g3.LongAddress);
                }
            }
            if (phy != null)
            {
                Information.PRIME_PHY_Mode = phy.PHY_Mode;
                Information.PRM = phy.PRM;
            }
            if (mac != null)
            {
                Information.SecurityProfile = mac.Default_Security_Profile;
                Information.MAC_ARQ = mac.Default_ARQ;
                Information.MAC_PAC = mac.Default_PAC;
            }
            if (llc != null && llcInformation != null)
            {
                llcInformation.SourceLSAP = llc.SourceLSAP;
                llcInformation.DefaultDestinationLSAP = llc.DefaultDestinationLSAP;
                llcInformation.DefaultDestinationAddress = llc.DefaultDestinationNodeAddress;
            }
            if (lite != null && liteInformation != null)
            {
                liteInformation.Enable = lite.Enable;
                liteInformation.AddressSize = lite.AddressLength;
                liteInformation.AddressOffset = lite.AddressOffset;
                liteInformation.Address1 = lite.Address1;
                liteInformation.Address2 = lite.Address2;
                liteInformation.Address3 = lite.Address3;
            }
        }

        [Handles(typeof(Set_Information))]
        iBaseMessage[] SetInformation(Set_Information request)
        {
            Settings[request.Type] = request;
            return new iBaseMessage[] { new Status_Reply(request.Id) };
        }

        [Handles(typeof(Request_Shut_Down))]
        iBaseMessage[] ShutDown(Request_Shut_Down request)
        {
            // The configuration loaded is kept over a reset, as a modem stores it, unless the
            // reset clears what the modem keeps
            Dictionary<Type, iLoad_System_Config> configuration = Configuration;
            Reset();
            if (request.ResetType != ResetType.ResetNVM)
            {
                foreach (iLoad_System_Config block in configuration.Values)
                {
                    Configuration[block.GetType()] = block;
                    Load(block);
                }
            }
            return request.Response();
        }
    }

    /// <summary>
    /// The G3 system information as the modem sends it: System_Information_G3 writes zeros where
    /// the serial number and the EUI go, so the common part is written over them.
    /// </summary>
    class SystemInformationG3 : System_Information_G3
    {
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            MemoryStream g3 = new MemoryStream();
            int length = base.MakeMessage(headerStream, g3);
            byte[] body = g3.ToArray();
            messageStream.Write(body, 0, 4);
            MakeCommonMessage(messageStream);
            messageStream.Write(body, 42, body.Length - 42);
            return length;
        }
    }
}
