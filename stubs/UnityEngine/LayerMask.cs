// Stand-in for the Unity engine's LayerMask: layer numbers by name, read from <DataPath>/Layers.txt
// (one layer a line: "index name").
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static Dictionary<string, int> layers;
		private static string layersFile;

		/// <summary>The layer's index, or -1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			string file = Path.Combine(EngineHost.DataPath, "Layers.txt");
			if (layers == null || layersFile != file)
			{
				layersFile = file;
				layers = new Dictionary<string, int>();
				if (!File.Exists(file))
				{
					Debug.LogError("No layer names: " + file + " is missing");
				}
				else
				{
					string[] lines = File.ReadAllLines(file);
					for (int i = 0; i < lines.Length; i++)
					{
						string[] words = lines[i].Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
						if (words.Length == 2)
						{
							layers[words[1]] = int.Parse(words[0]);
						}
					}
				}
			}
			int index;
			return layers.TryGetValue(layerName, out index) ? index : -1;
		}
	}
}
