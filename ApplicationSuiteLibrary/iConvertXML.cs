/*
 * Contract for types converting themselves to XML and reading from XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ApplicationSuiteLibrary
{
	public interface iConvertXML
	{
		String XmlFormat();
		String ToXML();
		void ReadXml( XmlDocument xmlDoc );
		List<Type> XML_DataTypeList();
	}
}
