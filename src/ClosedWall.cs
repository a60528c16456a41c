using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The flat cap of a wall that closes on itself: the outline is cut into triangles, one ear at a
/// time, keeping the outline's own winding.
/// </summary>
public class ClosedWall {
	
	static float Cross(Vector2 a, Vector2 b, Vector2 c) {
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}
	
	public static Mesh CreateMesh(Vector2[] points) {
		float area = 0;
		List<int> left = new List<int>();
		for(int i = 0; i < points.Length; i++) {
			left.Add(i);
			area += Cross(Vector2.zero, points[i], points[(i + 1) % points.Length]);
		}
		List<int> triangles = new List<int>();
		bool clipped = true;
		while(left.Count > 2 && clipped) {
			clipped = false;
			int n = left.Count;
			for(int i = 0; i < n && !clipped; i++) {
				int a = left[(i + n - 1) % n], b = left[i], c = left[(i + 1) % n];
				// A corner turning against the outline is no ear.
				if(Cross(points[a], points[b], points[c]) * area <= 0) continue;
				bool inside = false;
				foreach(int p in left) {
					if(p == a || p == b || p == c) continue;
					float s1 = Cross(points[a], points[b], points[p]) * area;
					float s2 = Cross(points[b], points[c], points[p]) * area;
					float s3 = Cross(points[c], points[a], points[p]) * area;
					if(s1 >= 0 && s2 >= 0 && s3 >= 0) inside = true;
				}
				if(inside) continue;
				triangles.AddRange(new int[] { a, b, c });
				left.RemoveAt(i);
				clipped = true;
			}
		}
		Vector3[] vertices = new Vector3[points.Length];
		Vector2[] uv = new Vector2[points.Length];
		for(int i = 0; i < points.Length; i++) {
			vertices[i] = new Vector3(points[i].x, points[i].y, 0);
			uv[i] = points[i];
		}
		Mesh m = new Mesh();
		m.vertices = vertices;
		m.uv = uv;
		m.triangles = triangles.ToArray();
		m.RecalculateNormals();
		m.RecalculateBounds();
		return m;
	}
}
