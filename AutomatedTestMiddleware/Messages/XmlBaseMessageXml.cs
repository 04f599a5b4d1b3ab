using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    /// <summary>
    /// The XML form of the control messages: an element named after the message class, with its id
    /// (and the channel it concerns) as attributes and one element per [MessageData] property, e.g.
    /// &lt;InitializeWireShark Id="12292"&gt;&lt;ComPort&gt;COM1&lt;/ComPort&gt;...&lt;/InitializeWireShark&gt;.
    /// Values are written and read with their type converters (enums by name, byte arrays as hex).
    /// </summary>
    public partial class XmlBaseMessage : iConvertXML
    {
        #region iBaseMessage Members

        public virtual int MakeMessage(MemoryStream ms)
        {
            byte[] xml = Encoding.ASCII.GetBytes(ToXML());
            ms.Write(xml, 0, xml.Length);
            MessageBodyLength = xml.Length;
            return xml.Length;
        }

        public byte[] MakeSerialMessage(MemoryStream ms)
        {
            return ms.ToArray();
        }

        /// <summary>
        /// Reads the XML text from offset to the end of the data.
        /// </summary>
        public virtual int ReadMessage(byte[] serialData, int offset)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Encoding.ASCII.GetString(serialData, offset, serialData.Length - offset));
            ReadXml(xmlDoc);
            MessageBodyLength = serialData.Length - offset;
            return serialData.Length;
        }

        /// <summary>
        /// The middleware answers the control messages itself, from what it did with them.
        /// </summary>
        public virtual iBaseMessage[] Response()
        {
            return new iBaseMessage[0];
        }

        #endregion

        #region iConvertXML Members

        public string XmlFormat()
        {
            StringBuilder xml = new StringBuilder();
            foreach (PropertyInfo pi in MessageDataProperties(GetType()))
            {
                xml.AppendFormat("<{0}>{1}</{0}>\r\n", pi.Name, pi.PropertyType.Name);
            }
            return xml.ToString();
        }

        public string ToXML()
        {
            return ToXML(this, null);
        }

        /// <summary>
        /// Sets each [MessageData] property from the element of its name; missing elements leave
        /// the property as it is.
        /// </summary>
        public void ReadXml(XmlDocument xmlDoc)
        {
            ReadXml(this, xmlDoc.DocumentElement);
        }

        public List<Type> XML_DataTypeList()
        {
            List<Type> types = new List<Type>();
            foreach (PropertyInfo pi in MessageDataProperties(GetType()))
            {
                types.Add(pi.PropertyType);
            }
            return types;
        }

        #endregion

        /// <summary>
        /// The XML of any message: its [MessageData] properties, public or not, under an element
        /// named after its class.
        /// </summary>
        public static string ToXML(iBaseMessage message, string channel)
        {
            StringBuilder xml = new StringBuilder();
            xml.AppendFormat("<{0} Id=\"{1}\"", message.GetType().Name, message.Id);
            if (channel != null)
            {
                xml.AppendFormat(" Channel=\"{0}\"", System.Security.SecurityElement.Escape(channel));
            }
            xml.Append(">\r\n");
            foreach (PropertyInfo pi in MessageDataProperties(message.GetType()))
            {
                if (pi.Name == "Id")
                {
                    continue;
                }
                object value = pi.GetValue(message, null);
                string text = (value == null) ? "" : TypeDescriptor.GetConverter(pi.PropertyType).ConvertToInvariantString(value);
                xml.AppendFormat("<{0}>{1}</{0}>\r\n", pi.Name, System.Security.SecurityElement.Escape(text));
            }
            xml.AppendFormat("</{0}>\r\n", message.GetType().Name);
            return xml.ToString();
        }

        public static void ReadXml(object message, XmlElement element)
        {
            foreach (PropertyInfo pi in MessageDataProperties(message.GetType()))
            {
                XmlNode node = element.SelectSingleNode(pi.Name);
                if (node != null && pi.CanWrite && pi.Name != "Id")
                {
                    pi.SetValue(message, TypeDescriptor.GetConverter(pi.PropertyType).ConvertFromInvariantString(node.InnerText.Trim()), null);
                }
            }
        }

        /// <summary>
        /// Builds the control message an XML text names by its element: a class of this namespace
        /// or of its conformance commands, filled from the text.
        /// </summary>
        public static iBaseMessage FromXML(string text)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(text);
            string name = xmlDoc.DocumentElement.Name;
            Type type = typeof(XmlBaseMessage).Assembly.GetType(typeof(XmlBaseMessage).Namespace + "." + name) ??
                typeof(XmlBaseMessage).Assembly.GetType(typeof(ConformanceCommands.ConformanceCommandId).Namespace + "." + name);
            if (type == null || !typeof(iBaseMessage).IsAssignableFrom(type))
            {
                throw new InvalidMessageException("Unknown control message " + name);
            }
            iBaseMessage message = (iBaseMessage)Activator.CreateInstance(type);
            ReadXml(message, xmlDoc.DocumentElement);
            return message;
        }

        private static List<PropertyInfo> MessageDataProperties(Type type)
        {
            List<PropertyInfo> properties = new List<PropertyInfo>();
            foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // The fields of a binary header (id, sequence, lengths) are not the message's
                bool header = typeof(iMessageHeader).IsAssignableFrom(pi.DeclaringType) && !typeof(iBaseMessage).IsAssignableFrom(pi.DeclaringType);
                if (pi.IsDefined(typeof(MessageDataAttribute), true) && pi.GetIndexParameters().Length == 0 && !header)
                {
                    properties.Add(pi);
                }
            }
            return properties;
        }
    }
}
