using System.Collections.Generic;

/// <summary>
/// A text outline as a tree: every non-empty line is a node with its trimmed text, and the
/// lines indented deeper under it are its children. The root has no text.
/// </summary>
public class StringTree
{
	public string Value;
	public List<StringTree> Children = new List<StringTree>();

	/// <summary>
	/// Everything from the comment marker to the end of a line is dropped. A tab counts as four
	/// spaces of indentation.
	/// </summary>
	public static StringTree ParseString(string text, string commentMarker)
	{
		StringTree root = new StringTree();
		root.Value = string.Empty;

		List<StringTree> parents = new List<StringTree>();
		List<int> indents = new List<int>();
		parents.Add(root);
		indents.Add(-1);

		string[] lines = text.Split('\n');
		foreach (string rawLine in lines)
		{
			string line = rawLine;
			if (!string.IsNullOrEmpty(commentMarker))
			{
				int comment = line.IndexOf(commentMarker);
				if (comment >= 0)
				{
					line = line.Substring(0, comment);
				}
			}
			string value = line.Trim();
			if (value.Length == 0)
			{
				continue;
			}

			int indent = 0;
			for (int i = 0; i < line.Length; i++)
			{
				if (line[i] == '\t')
				{
					indent += 4;
				}
				else if (line[i] == ' ')
				{
					indent++;
				}
				else
				{
					break;
				}
			}

			while (indents[indents.Count - 1] >= indent)
			{
				parents.RemoveAt(parents.Count - 1);
				indents.RemoveAt(indents.Count - 1);
			}

			StringTree node = new StringTree();
			node.Value = value;
			parents[parents.Count - 1].Children.Add(node);
			parents.Add(node);
			indents.Add(indent);
		}
		return root;
	}
}
