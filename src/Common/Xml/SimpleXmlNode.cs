using System.Collections.Generic;
using System.Xml;

namespace Common.Xml
{
	public class SimpleXmlNode
	{
		private readonly XmlNode node;
		private readonly List<SimpleXmlNode> children = new List<SimpleXmlNode>();

		public SimpleXmlNode(XmlNode node)
		{
			this.node = node;
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlElement)
				{
					children.Add(new SimpleXmlNode(child));
				}
			}
		}

		/// <summary>
		/// The element children, in document order.
		/// </summary>
		public List<SimpleXmlNode> Children
		{
			get { return children; }
		}

		/// <summary>
		/// The first child element with that name, or null.
		/// </summary>
		public SimpleXmlNode FindFirstNodeInChildren(string name)
		{
			return children.Find(child => child.node.Name == name);
		}

		/// <summary>
		/// An attribute that is not there reads as an empty string.
		/// </summary>
		public string GetAttribute(string name)
		{
			XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
			return attribute == null ? string.Empty : attribute.Value;
		}

		public int GetAttributeAsInt(string name)
		{
			return int.Parse(GetAttribute(name));
		}

		public float GetAttributeAsFloat(string name)
		{
			return float.Parse(GetAttribute(name));
		}
	}
}
