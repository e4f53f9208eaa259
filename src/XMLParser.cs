using UnityEngine;
using System.Xml;

/// <summary>
/// Reads XML text into XMLNodes: attributes under "@name", text under "_text" and each child tag
/// name holding an XMLNodeList, so "levels>0>world>1>@name" reads the second world's name.
/// </summary>
public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(content);

		XMLNode root = new XMLNode();
		AddChild(root, document.DocumentElement);
		return root;
	}

	void AddChild(XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode();

		foreach(XmlAttribute attribute in element.Attributes)
			node["@" + attribute.Name] = attribute.Value;

		string text = null;
		foreach(XmlNode child in element.ChildNodes)
		{
			if(child is XmlElement)
				AddChild(node, (XmlElement)child);
			else if(child is XmlText || child is XmlCDataSection)
				text += child.Value;
		}

		if(text != null)
			node["_text"] = text;

		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if(list == null)
		{
			list = new XMLNodeList();
			parent[element.Name] = list;
		}
		list.Push(node);
	}
}
