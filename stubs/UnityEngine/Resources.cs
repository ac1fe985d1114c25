// Stand-in for the Unity engine's Resources: loads what lies under <DataPath>/Resources by its
// path without extension: prefabs (.prefab, a template GameObject outside the world), assets
// (.asset, a ScriptableObject), TextAssets (.txt, .xml, .srt, .bytes), AudioClips (.wav, length
// from the header) and Texture2Ds (.png, size from the header); else null. Cached per file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static readonly string[] extensions = { ".prefab", ".asset", ".txt", ".xml", ".srt", ".bytes", ".wav", ".png" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>The first file at the path that gives the type; for a component type, that component of a prefab's root.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string basePath = Path.Combine(Path.Combine(EngineHost.DataPath, "Resources"), path);
			for (int i = 0; i < extensions.Length; i++)
			{
				string file = basePath + extensions[i];
				if (!File.Exists(file))
				{
					continue;
				}
				Object o = LoadFile(file, extensions[i]);
				if (systemTypeInstance.IsInstanceOfType(o))
				{
					return o;
				}
				GameObject go = o as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					Component c = go.GetComponent(systemTypeInstance);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		private static Object LoadFile(string file, string extension)
		{
			Object o;
			if (cache.TryGetValue(file, out o) && o != null)
			{
				return o;
			}
			string name = Path.GetFileNameWithoutExtension(file);
			if (extension == ".prefab")
			{
				return SceneFile.LoadPrefab(file);
			}
			if (extension == ".asset")
			{
				return SceneFile.LoadAsset(file);
			}
			if (extension == ".wav")
			{
				o = new AudioClip(name, WavLength(File.ReadAllBytes(file)));
			}
			else if (extension == ".png")
			{
				byte[] png = File.ReadAllBytes(file);
				o = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
			}
			else
			{
				o = new TextAsset(File.ReadAllText(file));
			}
			o.name = name;
			cache[file] = o;
			return o;
		}

		/// <summary>Seconds of sound: the data chunk's size over the format chunk's bytes per second.</summary>
		private static float WavLength(byte[] wav)
		{
			int bytesPerSecond = 0;
			int pos = 12;
			while (pos + 8 <= wav.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
				int size = BitConverter.ToInt32(wav, pos + 4);
				if (id == "fmt ")
				{
					bytesPerSecond = BitConverter.ToInt32(wav, pos + 16);
				}
				else if (id == "data")
				{
					return bytesPerSecond > 0 ? (float)size / bytesPerSecond : 0f;
				}
				pos += 8 + size + (size & 1);
			}
			return 0f;
		}

		private static int BigEndian(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}

		/// <summary>Forgets the loaded asset: the next Load reads it again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> entry in cache)
			{
				if (ReferenceEquals(entry.Value, assetToUnload))
				{
					keys.Add(entry.Key);
				}
			}
			for (int i = 0; i < keys.Count; i++)
			{
				cache.Remove(keys[i]);
			}
		}
	}
}
