// Stand-in for the engine's Resources: files under the game's Resources folder by path without extension.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// A TextAsset for a text file, an AudioClip named after the file for audio; null when no
		/// file of that name gives the type asked for.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.GetDirectoryName(Path.Combine(root, path)), name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
					continue;
				Object o = null;
				switch (Path.GetExtension(f).ToLowerInvariant())
				{
					case ".txt": case ".xml": case ".json": case ".csv": case ".bytes": case ".html": case ".htm": case ".yaml":
						o = new TextAsset(File.ReadAllText(f));
						o.name = Path.GetFileNameWithoutExtension(f);
						break;
					case ".wav": case ".ogg": case ".mp3": case ".aif": case ".aiff":
						o = new AudioClip(Path.GetFileNameWithoutExtension(f), f);
						break;
				}
				if (o != null && systemTypeInstance.IsInstanceOfType(o))
					return o;
			}
			return null;
		}
	}
}
