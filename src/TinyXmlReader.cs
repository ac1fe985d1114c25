using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads an XML document into XMLNodes. The returned node stands for the document and holds the
/// root element as its only child, so callers ask it for the root by name.
/// </summary>
public class TinyXmlReader
{
	/// <summary>
	/// Null when the file is missing or is not well-formed XML.
	/// </summary>
	public static XMLNode ReadDocumentFromFile(string path)
	{
		if (!File.Exists(path))
		{
			Debug.LogWarning("XML file " + path + " not found");
			return null;
		}
		return ReadDocument(File.ReadAllText(path), path);
	}

	/// <summary>
	/// Reads a TextAsset from Resources; null when it is missing or not well-formed XML.
	/// </summary>
	public static XMLNode ReadDocumentFromResource(string name)
	{
		TextAsset asset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("XML resource " + name + " not found");
			return null;
		}
		return ReadDocument(asset.text, name);
	}

	protected static XMLNode ReadDocument(string text, string source)
	{
		XmlDocument doc = new XmlDocument();
		// Kept so that content of spaces alone reads back; Convert drops the indentation.
		doc.PreserveWhitespace = true;
		try
		{
			doc.LoadXml(text);
		}
		catch (XmlException ex)
		{
			Debug.LogError("Can't parse XML " + source + ": " + ex.Message);
			return null;
		}
		XMLNode document = new XMLNode();
		document.Name = string.Empty;
		if (doc.DocumentElement != null)
		{
			document.Nodes.Add(Convert(doc.DocumentElement));
		}
		return document;
	}

	protected static XMLNode Convert(XmlElement element)
	{
		XMLNode node = new XMLNode();
		node.Name = XmlConvert.DecodeName(element.LocalName);
		foreach (XmlNode child in element.ChildNodes)
		{
			switch (child.NodeType)
			{
				case XmlNodeType.Text:
				case XmlNodeType.CDATA:
					node.Content += child.Value;
					break;
				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
					// Spaces alone are content; beside child elements they are the indentation.
					if (element.ChildNodes.Count == 1)
					{
						node.Content += child.Value;
					}
					break;
				case XmlNodeType.Element:
					node.Nodes.Add(Convert((XmlElement)child));
					break;
			}
		}
		return node;
	}
}
