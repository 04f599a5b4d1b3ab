/*
 * Holds a node's EUI as a short-length TLV and renders it as an eui_info XML fragment.
 */
using System;
using System.Text;
using ApplicationSuiteLibrary;
using Common;

namespace CalraVan.Messages.PRIME_Messages
{
    public class PRIME_EUI_Info : NodeInformation
    {
        /// <summary>
        /// The default is an EUI TLV declared with length 6 and a short length flag, used when the
        /// parameterless constructor runs.
        /// </summary>
        TLV _EUI = new TLV(TLV_Id.EUI, (ushort)6, LengthFlag.Short);

        public PRIME_EUI_Info() { }


        /// <summary>
        /// The offset is passed by ref, so the TLV constructor can move the caller's read position.
        /// </summary>
        public PRIME_EUI_Info(Byte[] serialData, ref Int32 offset)
        {
            _EUI = new TLV(serialData, ref offset, LengthFlag.Short);
        }

        private static readonly String _XmlFormat = "<{0}>{1}</{0}>\r\n";


        /// <summary>
        /// Gives the layout only: the element holds the literal text ByteArray as a type
        /// placeholder, not the stored value.
        /// </summary>
        public override string MakeXmlFormat()
        {
            StringBuilder xml = new StringBuilder();

            xml.Append("<eui_info>\r\n");

            xml.Append("<eui> ByteArray </eui>\r\n");

            xml.Append("</eui_info>\r\n");

            return xml.ToString();
        }

        public override string ToXml()
        {
            StringBuilder xml = new StringBuilder();
            ByteArray EUI = new ByteArray(_EUI.Value);
            xml.Append("<eui_info>\r\n");

            xml.AppendFormat(_XmlFormat, "eui", EUI.ToString());

            xml.Append("</eui_info>\r\n");

            return xml.ToString();
        }
    }
}
