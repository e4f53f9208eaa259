// Stand-in for the engine maker's standard mesh-combining script: joins meshes into one.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	/// <summary>One submesh of a mesh, placed by a matrix.</summary>
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>One mesh holding every instance's vertices moved by its matrix, its submesh's
	/// triangles re-indexed and its uvs kept. Strips are a drawing detail, so
	/// generateStrips changes nothing here.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			Mesh mesh = combine.mesh;
			Vector3[] v = mesh.vertices;
			Vector2[] uv = mesh.uv;
			int offset = vertices.Count;
			for (int i = 0; i < v.Length; i++)
			{
				vertices.Add(combine.transform.MultiplyPoint(v[i]));
				uvs.Add(i < uv.Length ? uv[i] : Vector2.zero);
			}
			foreach (int index in mesh.GetTriangles(combine.subMeshIndex))
				triangles.Add(index + offset);
		}
		Mesh result = new Mesh();
		result.name = "Combined Mesh";
		result.vertices = vertices.ToArray();
		result.uv = uvs.ToArray();
		result.triangles = triangles.ToArray();
		return result;
	}
}
