// Stand-in for the engine's Texture and Texture2D: sizes and sampling settings only (no pixels).
namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Lays the textures out left to right in rows no wider than maxSize, padding pixels
		/// apart, resizes this texture to hold them (at most maxSize each way) and returns each one's
		/// rect in 0-1 units of it (a null entry gets an empty rect).</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maxSize)
		{
			Rect[] rects = new Rect[textures.Length];
			int x = 0, y = 0, rowHeight = 0, usedWidth = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				Texture2D t = textures[i];
				if (t == null) continue;
				if (x > 0 && x + t.width > maxSize) { x = 0; y += rowHeight + padding; rowHeight = 0; }
				rects[i] = new Rect(x, y, t.width, t.height);
				x += t.width + padding;
				rowHeight = Mathf.Max(rowHeight, t.height);
				usedWidth = Mathf.Max(usedWidth, x - padding);
			}
			int usedHeight = y + rowHeight;
			for (int i = 0; i < rects.Length; i++)
				if (usedWidth > 0 && usedHeight > 0)
					rects[i] = new Rect(rects[i].x / usedWidth, rects[i].y / usedHeight, rects[i].width / usedWidth, rects[i].height / usedHeight);
			// A layout larger than maxSize is scaled down to it; the 0-1 rects stay the same.
			width = Mathf.Min(Mathf.Max(usedWidth, 1), maxSize);
			height = Mathf.Min(Mathf.Max(usedHeight, 1), maxSize);
			return rects;
		}
	}
}
