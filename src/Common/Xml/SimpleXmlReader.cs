using System.Xml;

namespace Common.Xml
{
	public class SimpleXmlReader
	{
		/// <summary>
		/// Gives the document node, whose children are the top elements.
		/// </summary>
		public SimpleXmlNode Read(string text)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			return new SimpleXmlNode(document);
		}
	}
}
