namespace ZALNERO.Common.XmlTools
{
	using System.Xml;

	/// <summary>
	/// Short forms of the XmlDocument calls used to read and write the settings files.
	/// </summary>
	public static class XmlHelper
	{
		/// <summary>
		/// Creates a document with an XML declaration and an empty root element.
		/// </summary>
		public static XmlDocument CreateDocument(string rootName)
		{
			var document = new XmlDocument();
			document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
			document.AppendChild(document.CreateElement(rootName));
			return document;
		}

		/// <summary>
		/// Returns the first element that matches the XPath, or null.
		/// </summary>
		public static XmlElement SelectSingleNode(XmlNode parent, string xpath)
		{
			return parent.SelectSingleNode(xpath) as XmlElement;
		}

		/// <summary>
		/// Returns the nodes that match the XPath.
		/// </summary>
		public static XmlNodeList SelectNodes(XmlNode parent, string xpath)
		{
			return parent.SelectNodes(xpath);
		}

		/// <summary>
		/// Appends an empty child element and returns it.
		/// </summary>
		public static XmlElement AddElement(XmlNode parent, string name)
		{
			XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
			XmlElement element = document.CreateElement(name);
			parent.AppendChild(element);
			return element;
		}

		/// <summary>
		/// Appends a child element holding the given text and returns it.
		/// </summary>
		public static XmlElement AddElement(XmlNode parent, string name, string value)
		{
			XmlElement element = AddElement(parent, name);
			element.InnerText = value ?? string.Empty;
			return element;
		}
	}
}
