/*
 * Gives the XML messages their iBaseMessage Id, body length and creation time; derived
 * constructors set Id after this constructor stamps the local time.
 */
using System;

using ApplicationSuiteLibrary;
using System.Xml.Serialization;

namespace AutomatedTestMiddleware.Messages
{
    public partial class XmlBaseMessage : iBaseMessage
    {
        public XmlBaseMessage()
        {
            MessageTime = System.DateTime.Now;
        }

        #region iBaseMessage Members

        public uint Id { get; set; }

        public int MessageBodyLength { get; set; }

        public DateTime MessageTime { get; set; }

        #endregion
    }
}
