// Stand-in for the engine's Mesh and MeshFilter: vertex and triangle data (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		internal MeshFilter owner;

		Vector3[] vertexData = new Vector3[0], normalData = new Vector3[0];
		Vector2[] uvData = new Vector2[0], uv2Data = new Vector2[0];
		Color[] colorData = new Color[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Bounds bounds;

		// The arrays are copied in and out, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])vertexData.Clone(); } set { vertexData = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])normalData.Clone(); } set { normalData = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])uvData.Clone(); } set { uvData = Copy(value); } }
		public Vector2[] uv2 { get { return (Vector2[])uv2Data.Clone(); } set { uv2Data = Copy(value); } }
		public Color[] colors { get { return (Color[])colorData.Clone(); } set { colorData = Copy(value); } }
		public int vertexCount { get { return vertexData.Length; } }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		/// <summary>Every submesh's triangles; setting leaves one submesh and recalculates the bounds.</summary>
		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] s in subMeshes) all.AddRange(s); return all.ToArray(); }
			set { subMeshes = new List<int[]> { Copy(value) }; RecalculateBounds(); }
		}

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set { while (subMeshes.Count > value) subMeshes.RemoveAt(subMeshes.Count - 1); while (subMeshes.Count < value) subMeshes.Add(new int[0]); }
		}

		public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = Copy(triangles); RecalculateBounds(); }

		public void Clear()
		{
			vertexData = new Vector3[0]; normalData = new Vector3[0];
			uvData = new Vector2[0]; uv2Data = new Vector2[0]; colorData = new Color[0];
			subMeshes = new List<int[]> { new int[0] };
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (vertexData.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertexData[0], max = vertexData[0];
			foreach (Vector3 v in vertexData) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Each vertex's normal: the average of the faces that use it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertexData.Length];
			foreach (int[] s in subMeshes)
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					Vector3 face = Vector3.Cross(vertexData[s[i + 1]] - vertexData[s[i]], vertexData[s[i + 2]] - vertexData[s[i]]);
					n[s[i]] += face; n[s[i + 1]] += face; n[s[i + 2]] += face;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normalData = n;
		}

		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		Mesh meshData;

		public Mesh sharedMesh { get { return meshData; } set { meshData = value; } }

		/// <summary>This filter's own mesh: the first time it is read a copy of the shared one replaces it.</summary>
		public Mesh mesh
		{
			get
			{
				if (meshData != null && meshData.owner != this)
				{
					Mesh m = new Mesh();
					m.name = meshData.name + " Instance";
					m.vertices = meshData.vertices; m.normals = meshData.normals; m.uv = meshData.uv; m.uv2 = meshData.uv2; m.colors = meshData.colors;
					m.subMeshCount = meshData.subMeshCount;
					for (int i = 0; i < m.subMeshCount; i++) m.SetTriangles(meshData.GetTriangles(i), i);
					m.bounds = meshData.bounds;
					m.owner = this;
					meshData = m;
				}
				return meshData;
			}
			set { meshData = value; if (value != null) value.owner = this; }
		}
	}
}
