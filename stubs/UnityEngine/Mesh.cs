// Stand-in for the engine's Mesh and MeshFilter: vertex and triangle data (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		internal MeshFilter owner;

		Vector3[] vertexData = new Vector3[0];
		Vector2[] uvData = new Vector2[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		// The arrays are copied in and out, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])vertexData.Clone(); } set { vertexData = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])uvData.Clone(); } set { uvData = Copy(value); } }
		public int vertexCount { get { return vertexData.Length; } }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		/// <summary>Every submesh's triangles; setting leaves one submesh.</summary>
		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] s in subMeshes) all.AddRange(s); return all.ToArray(); }
			set { subMeshes = new List<int[]> { Copy(value) }; }
		}

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set { while (subMeshes.Count > value) subMeshes.RemoveAt(subMeshes.Count - 1); while (subMeshes.Count < value) subMeshes.Add(new int[0]); }
		}

		public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = Copy(triangles); }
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
					m.vertices = meshData.vertices; m.uv = meshData.uv;
					m.subMeshCount = meshData.subMeshCount;
					for (int i = 0; i < m.subMeshCount; i++) m.SetTriangles(meshData.GetTriangles(i), i);
					m.owner = this;
					meshData = m;
				}
				return meshData;
			}
			set { meshData = value; if (value != null) value.owner = this; }
		}
	}
}
