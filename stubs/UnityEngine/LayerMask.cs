// Stand-in for the engine's LayerMask: layer names and numbers; an unknown name takes the next free
// user layer (8-31), so names and numbers stay consistent.
namespace UnityEngine
{
	public struct LayerMask
	{
		static System.Collections.Generic.List<string> layers = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < layers.Count ? layers[layer] : "";
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			int i = layers.IndexOf(layerName);
			if (i < 0 && layers.Count < 32)
			{
				layers.Add(layerName);
				i = layers.Count - 1;
			}
			return i;
		}
	}
}
