// Stand-in for the MeshExtrusion helper: really extrudes a mesh along a series of matrices (caps at the first and last, walls along the open edges).
using System.Collections.Generic;
using UnityEngine;

public static class MeshExtrusion
{
	/// <summary>
	/// Fills extrudedMesh with srcMesh swept through the extrusion matrices: a copy of srcMesh
	/// placed by the first matrix (kept facing as it was), one placed by the last matrix (turned
	/// the other way), and walls joining each outline edge of srcMesh (an edge of one triangle
	/// only) from each matrix to the next. invertFaces turns every face round, for a sweep that
	/// runs towards the side srcMesh faces. Walls carry u 0..1 across an edge and v 0..1 along
	/// the sweep; the caps keep srcMesh's uv.
	/// </summary>
	public static void ExtrudeMesh(Mesh srcMesh, Mesh extrudedMesh, Matrix4x4[] extrusion, bool invertFaces)
	{
		extrudedMesh.Clear();
		if (srcMesh == null || extrusion == null || extrusion.Length == 0)
		{
			return;
		}
		Vector3[] src = srcMesh.vertices;
		int[] srcTris = srcMesh.triangles;
		Vector2[] srcUv = srcMesh.uv;
		bool hasUv = srcUv != null && srcUv.Length == src.Length;
		int sections = extrusion.Length;
		Matrix4x4 first = extrusion[0];
		Matrix4x4 last = extrusion[sections - 1];

		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> tris = new List<int>();

		// Caps.
		for (int i = 0; i < src.Length; i++)
		{
			verts.Add(first.MultiplyPoint(src[i]));
			uvs.Add(hasUv ? srcUv[i] : Vector2.zero);
		}
		for (int i = 0; i < src.Length; i++)
		{
			verts.Add(last.MultiplyPoint(src[i]));
			uvs.Add(hasUv ? srcUv[i] : Vector2.zero);
		}
		for (int t = 0; t + 2 < srcTris.Length; t += 3)
		{
			AddTriangle(tris, srcTris[t], srcTris[t + 1], srcTris[t + 2], invertFaces);
			AddTriangle(tris, src.Length + srcTris[t], src.Length + srcTris[t + 2], src.Length + srcTris[t + 1], invertFaces);
		}

		// Walls along the outline edges, each edge kept in the direction its triangle runs.
		List<int[]> outline = OutlineEdges(srcTris);
		for (int s = 0; s + 1 < sections; s++)
		{
			Matrix4x4 m0 = extrusion[s];
			Matrix4x4 m1 = extrusion[s + 1];
			float v0 = (float)s / (sections - 1);
			float v1 = (float)(s + 1) / (sections - 1);
			foreach (int[] edge in outline)
			{
				int i = verts.Count;
				verts.Add(m0.MultiplyPoint(src[edge[0]]));
				verts.Add(m0.MultiplyPoint(src[edge[1]]));
				verts.Add(m1.MultiplyPoint(src[edge[0]]));
				verts.Add(m1.MultiplyPoint(src[edge[1]]));
				uvs.Add(new Vector2(0f, v0));
				uvs.Add(new Vector2(1f, v0));
				uvs.Add(new Vector2(0f, v1));
				uvs.Add(new Vector2(1f, v1));
				// a = edge start, b = edge end; section s then s + 1.
				AddTriangle(tris, i, i + 3, i + 1, invertFaces);
				AddTriangle(tris, i, i + 2, i + 3, invertFaces);
			}
		}

		extrudedMesh.vertices = verts.ToArray();
		extrudedMesh.uv = uvs.ToArray();
		extrudedMesh.triangles = tris.ToArray();
		extrudedMesh.RecalculateNormals();
		extrudedMesh.RecalculateBounds();
	}

	static void AddTriangle(List<int> tris, int a, int b, int c, bool invert)
	{
		tris.Add(a);
		if (invert)
		{
			tris.Add(c);
			tris.Add(b);
		}
		else
		{
			tris.Add(b);
			tris.Add(c);
		}
	}

	/// <summary>
	/// The edges that belong to exactly one triangle, as (from, to) in that triangle's order.
	/// </summary>
	static List<int[]> OutlineEdges(int[] tris)
	{
		Dictionary<long, int> uses = new Dictionary<long, int>();
		List<int[]> directed = new List<int[]>();
		for (int t = 0; t + 2 < tris.Length; t += 3)
		{
			for (int k = 0; k < 3; k++)
			{
				int a = tris[t + k];
				int b = tris[t + (k + 1) % 3];
				long key = EdgeKey(a, b);
				int n;
				uses.TryGetValue(key, out n);
				uses[key] = n + 1;
				directed.Add(new int[] { a, b });
			}
		}
		List<int[]> outline = new List<int[]>();
		foreach (int[] e in directed)
		{
			if (uses[EdgeKey(e[0], e[1])] == 1)
			{
				outline.Add(e);
			}
		}
		return outline;
	}

	static long EdgeKey(int a, int b)
	{
		int lo = a < b ? a : b;
		int hi = a < b ? b : a;
		return ((long)lo << 32) | (uint)hi;
	}
}
