using PLC_Attributes;

namespace CalraVan.Messages
{
    /// <summary>
    /// A PRIME node of the DC's lists. The base node has LNID, LSID and SID 0; switches come from
    /// the switch list (PRIME_SwitchInfo), terminals from a switch's terminal list
    /// (PRIME_TerminalInfo).
    /// </summary>
    [MessageData]
    public class PRIME_NodeInfo : NodeInformation
    {
        public bool NodeDisplayed { get; set; }

        public PRIME_NodeInfo()
        {
        }

        public PRIME_NodeInfo(byte[] data, ref int offset)
            : base(data, ref offset, LengthFlag.Short)
        {
        }

        public PRIME_NodeInfo(byte[] data, ref int offset, LengthFlag lf)
            : base(data, ref offset, lf)
        {
        }

        public bool IsBaseNode
        {
            get { return Get_UInt16(TLV_Id.LNID) == 0 && Get_UInt16(TLV_Id.LSID) == 0 && Get_UInt16(TLV_Id.SID) == 0; }
        }

        public bool IsSwitch
        {
            get { return !IsBaseNode && this is PRIME_SwitchInfo; }
        }

        public bool IsTerminal
        {
            get { return !IsBaseNode && this is PRIME_TerminalInfo; }
        }
    }

    /// <summary>
    /// A terminal of a switch's terminal list: EUI, serial number, 4-32 address, LSID, LNID, SID.
    /// </summary>
    [MessageData]
    public class PRIME_TerminalInfo : PRIME_NodeInfo
    {
        public PRIME_TerminalInfo(byte[] data, ref int offset)
            : base(data, ref offset, LengthFlag.Short)
        {
        }
    }

    /// <summary>
    /// One connection of the DC's unicast connection list.
    /// </summary>
    [MessageData]
    public class PRIME_UnicastConnectionInfo : NodeInformation
    {
        public PRIME_UnicastConnectionInfo(byte[] data, ref int offset)
            : base(data, ref offset, LengthFlag.Short)
        {
        }
    }
}
