// Stand-in for the engine's AudioClip: a name and a length, no samples (nothing is played).
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// Seconds: read from a WAV file's header; any other file (a blank placeholder) counts as 1.
		/// </summary>
		public float length { get; private set; }

		internal AudioClip(string name, string file)
		{
			this.name = name;
			length = 1f;
			byte[] b = File.ReadAllBytes(file);
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
				return;
			int bytesPerSecond = 0;
			for (int i = 12; i + 8 <= b.Length; )
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				int size = System.BitConverter.ToInt32(b, i + 4);
				if (id == "fmt " && i + 20 <= b.Length)
					bytesPerSecond = System.BitConverter.ToInt32(b, i + 16);
				else if (id == "data" && bytesPerSecond > 0)
					length = (float)size / bytesPerSecond;
				if (size < 0)
					break;
				i += 8 + size + (size & 1);
			}
		}
	}
}
