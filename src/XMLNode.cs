using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// One element of a save document: a name, a text content and child nodes in order.
/// Names are free strings (scene and object names may start with a digit or hold spaces); they are
/// encoded as XML names in the file and decoded again by TinyXmlReader.
/// </summary>
public class XMLNode
{
	public string Name;
	public string Content = string.Empty;
	public List<XMLNode> Nodes = new List<XMLNode>();

	public int NodeCount
	{
		get { return Nodes.Count; }
	}

	/// <summary>
	/// Appends a new child, even when one of that name exists.
	/// </summary>
	public XMLNode AddNode(string name)
	{
		XMLNode node = new XMLNode();
		node.Name = name;
		Nodes.Add(node);
		return node;
	}

	public XMLNode AddString(string name, string value)
	{
		XMLNode node = AddNode(name);
		node.Content = value;
		return node;
	}

	public XMLNode AddInt(string name, int value)
	{
		return AddString(name, value.ToString(CultureInfo.InvariantCulture));
	}

	public XMLNode AddFloat(string name, float value)
	{
		return AddString(name, value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The first child of that name; with recursive set, the children come first, then their
	/// subtrees in order. Null when there is none.
	/// </summary>
	public XMLNode FindNode(string name, bool recursive = true)
	{
		foreach (XMLNode node in Nodes)
		{
			if (node.Name == name)
			{
				return node;
			}
		}
		if (recursive)
		{
			foreach (XMLNode node in Nodes)
			{
				XMLNode found = node.FindNode(name, true);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The direct child of that name, appended when missing.
	/// </summary>
	public XMLNode FindOrCreateNode(string name)
	{
		XMLNode node = FindNode(name, false);
		if (node == null)
		{
			node = AddNode(name);
		}
		return node;
	}

	/// <summary>
	/// The content of the node FindNode gives, or null when there is none.
	/// </summary>
	public string FindValue(string name, bool recursive = true)
	{
		XMLNode node = FindNode(name, recursive);
		if (node == null)
		{
			return null;
		}
		return node.Content;
	}

	public int FindIntValue(string name, int defaultValue = 0)
	{
		int result;
		string value = FindValue(name);
		if (value == null || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return defaultValue;
		}
		return result;
	}

	public float FindFloatValue(string name, float defaultValue)
	{
		float result;
		string value = FindValue(name);
		if (value == null || !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return defaultValue;
		}
		return result;
	}

	/// <summary>
	/// Removes the first direct child of that name, or every one of them with all set.
	/// </summary>
	public void DeleteNode(string name, bool all = false)
	{
		for (int i = 0; i < Nodes.Count; i++)
		{
			if (Nodes[i].Name == name)
			{
				Nodes.RemoveAt(i);
				if (!all)
				{
					return;
				}
				i--;
			}
		}
	}

	public void DeleteNode(XMLNode node)
	{
		Nodes.Remove(node);
	}

	/// <summary>
	/// Writes this node as the root element of the file.
	/// </summary>
	public void SaveToFile(string path)
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.IndentChars = "\t";
		using (XmlWriter writer = XmlWriter.Create(path, settings))
		{
			writer.WriteStartDocument();
			Write(writer);
			writer.WriteEndDocument();
		}
	}

	protected void Write(XmlWriter writer)
	{
		writer.WriteStartElement(XmlConvert.EncodeLocalName(Name));
		if (!string.IsNullOrEmpty(Content))
		{
			writer.WriteString(Content);
		}
		foreach (XMLNode node in Nodes)
		{
			node.Write(writer);
		}
		writer.WriteEndElement();
	}
}
