/*
 * Holds one node's entry for a multicast firmware upgrade, parsed by the base class with short
 * length fields, plus a display flag that starts false. MakeXmlFormat gives an XML template naming
 * each element's type, while ToXml fills eui and state_string from the parsed TLV values.
 */
using System.Text;

namespace CalraVan.Messages {
  using PLC_Attributes;

  [MessageDataAttribute]
  public class PRIME_MulticastFirmwareUpgradeNodeInfo : NodeInformation {
    #region NodeDisplayed
    private bool _nodeDisplayed;

    public bool NodeDisplayed {
      get { return _nodeDisplayed; }
      set { _nodeDisplayed = value; }
    }
    #endregion NodeDisplayed

    public PRIME_MulticastFirmwareUpgradeNodeInfo() {
      NodeDisplayed = false;
    }

    /// <summary>
    /// offset is passed by ref so the base constructor can move the caller's read position.
    /// </summary>
    public PRIME_MulticastFirmwareUpgradeNodeInfo(byte[] data, ref int offset) : base(data, ref offset, LengthFlag.Short) {
      NodeDisplayed = false;
    }

    public override string MakeXmlFormat() {
      StringBuilder sb = new StringBuilder();

      sb.Append("   <multicast_firmware_updgrade_node_info>\r\n");
      sb.Append("      <eui>byte[]</eui>\r\n");
      sb.Append("      <state_string>string</state_string>\r\n");
      sb.Append("   </multicast_firmware_updgrade_node_info>\r\n");

      return sb.ToString();
    }

    public override string ToXml() {
      StringBuilder sb = new StringBuilder();

      sb.Append("<multicast_firmware_updgrade_node_info>\r\n");
      sb.AppendFormat("  <{0}>{1}</{0}>\r\n", "eui", GetValue(TLV_Id.EUI).ToString());
      sb.AppendFormat("  <{0}>{1}</{0}>\r\n", "state_string", GetString(TLV_Id.Multicast_Node_State_String));
      sb.Append("</multicast_firmware_updgrade_node_info>\r\n");

      return sb.ToString();
    }
  }
}
