// Stand-in for the vector-line library (VectorLine, the Vector helpers, LineType, Joins, SimpleVectorLineExample): lines hold real points, circles and splines are computed, and drawing builds real ribbon meshes on the line's object (nothing is rendered).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Continuous: each point joins the next. Discrete: points pair up, 0-1, 2-3, ... Open: a
/// polyline that is not closed (as Continuous).
/// </summary>
public enum LineType
{
	Continuous,
	Discrete,
	Open,
}

/// <summary>
/// How segments of a continuous line meet: Weld shares the corner vertices (mitred), None and
/// Fill leave each segment its own quad.
/// </summary>
public enum Joins
{
	None,
	Fill,
	Weld,
}

/// <summary>
/// A line: its points (2D or 3D, whichever array it was made with), width, type, material and the
/// GameObject ("Vector " + name) that carries its mesh. minDrawIndex and maxDrawIndex limit the
/// points drawn.
/// </summary>
public class VectorLine
{
	public string name;
	public Vector2[] points2;
	public Vector3[] points3;
	public Material material;
	public float lineWidth;
	public LineType lineType;
	public Joins joins;
	public GameObject vectorObject;
	public int minDrawIndex;
	public int maxDrawIndex;
	/// <summary>
	/// Set by Vector.SetTextureScale: the texture repeats every lineWidth * textureScale along the
	/// line; 0 stretches it once over each segment.
	/// </summary>
	public float textureScale;
	public Mesh mesh;

	public VectorLine(string lineName, Vector2[] linePoints, Material lineMaterial, float width, LineType type)
		: this(lineName, linePoints, lineMaterial, width, type, Joins.None)
	{
	}

	public VectorLine(string lineName, Vector2[] linePoints, Material lineMaterial, float width, LineType type, Joins joinType)
	{
		points2 = linePoints ?? new Vector2[0];
		Init(lineName, points2.Length, lineMaterial, width, type, joinType);
	}

	public VectorLine(string lineName, Vector3[] linePoints, Material lineMaterial, float width, LineType type)
		: this(lineName, linePoints, lineMaterial, width, type, Joins.None)
	{
	}

	public VectorLine(string lineName, Vector3[] linePoints, Material lineMaterial, float width, LineType type, Joins joinType)
	{
		points3 = linePoints ?? new Vector3[0];
		Init(lineName, points3.Length, lineMaterial, width, type, joinType);
	}

	void Init(string lineName, int count, Material lineMaterial, float width, LineType type, Joins joinType)
	{
		name = lineName;
		material = lineMaterial;
		lineWidth = width;
		lineType = type;
		joins = joinType;
		minDrawIndex = 0;
		maxDrawIndex = count > 0 ? count - 1 : 0;
		vectorObject = new GameObject("Vector " + lineName);
		vectorObject.AddComponent<MeshFilter>();
		MeshRenderer renderer = vectorObject.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = lineMaterial;
		mesh = new Mesh();
		mesh.name = "Vector " + lineName;
		vectorObject.GetComponent<MeshFilter>().sharedMesh = mesh;
	}

	public bool Is2D
	{
		get { return points2 != null; }
	}

	public int PointCount
	{
		get { return Is2D ? points2.Length : points3.Length; }
	}

	public Vector3 GetPoint(int i)
	{
		return Is2D ? new Vector3(points2[i].x, points2[i].y, 0f) : points3[i];
	}

	public void SetPoint(int i, Vector3 p)
	{
		if (Is2D)
		{
			points2[i] = new Vector2(p.x, p.y);
		}
		else
		{
			points3[i] = p;
		}
	}
}

/// <summary>
/// The helpers that fill, measure and draw lines.
/// </summary>
public static class Vector
{
	static Camera vectorCamera;

	/// <summary>
	/// The camera 3D lines face (their width lies across the view); also what the library draws
	/// 2D lines with.
	/// </summary>
	public static void SetCamera(Camera cam)
	{
		vectorCamera = cam;
	}

	public static void SetTextureScale(VectorLine line, float textureScale)
	{
		line.textureScale = textureScale;
	}

	/// <summary>
	/// Builds the line's mesh from its points, read in the space of transformSpace when given
	/// (world space otherwise), into the local space of the line's object.
	/// </summary>
	public static void DrawLine(VectorLine line)
	{
		DrawLine(line, null);
	}

	public static void DrawLine(VectorLine line, Transform transformSpace)
	{
		Build(line, transformSpace);
	}

	/// <summary>
	/// As DrawLine with world-space points.
	/// </summary>
	public static void DrawLine3D(VectorLine line)
	{
		Build(line, null);
	}

	public static void DrawLine3D(VectorLine line, Transform transformSpace)
	{
		Build(line, transformSpace);
	}

	/// <summary>
	/// Fills the line with a circle of radius around origin (in the XY plane): a continuous line
	/// gets a closed ring of PointCount - 1 segments, a discrete line PointCount / 2 segments.
	/// </summary>
	public static void MakeCircleInLine(VectorLine line, Vector2 origin, float radius)
	{
		MakeCircleInLine(line, new Vector3(origin.x, origin.y, 0f), radius);
	}

	public static void MakeCircleInLine(VectorLine line, Vector3 origin, float radius)
	{
		int count = line.PointCount;
		if (count < 2)
		{
			return;
		}
		if (line.lineType == LineType.Discrete)
		{
			int segments = count / 2;
			for (int s = 0; s < segments; s++)
			{
				line.SetPoint(2 * s, CirclePoint(origin, radius, (float)s / segments));
				line.SetPoint(2 * s + 1, CirclePoint(origin, radius, (float)(s + 1) / segments));
			}
		}
		else
		{
			int segments = count - 1;
			for (int i = 0; i < count; i++)
			{
				line.SetPoint(i, CirclePoint(origin, radius, (float)(i % segments) / segments));
			}
		}
	}

	static Vector3 CirclePoint(Vector3 origin, float radius, float turn)
	{
		float a = turn * 2f * Mathf.PI;
		return new Vector3(origin.x + Mathf.Cos(a) * radius, origin.y + Mathf.Sin(a) * radius, origin.z);
	}

	/// <summary>
	/// Fills the first segments + 1 points of the line with a Catmull-Rom spline through
	/// splinePoints, evenly in the spline's parameter; loop closes it back to the first point.
	/// </summary>
	public static void MakeSplineInLine(VectorLine line, Vector3[] splinePoints, int segments, bool loop)
	{
		int n = splinePoints == null ? 0 : splinePoints.Length;
		int count = Mathf.Min(segments + 1, line.PointCount);
		if (n == 0 || count <= 0)
		{
			return;
		}
		int curves = loop ? n : n - 1;
		for (int i = 0; i < count; i++)
		{
			if (curves <= 0)
			{
				line.SetPoint(i, splinePoints[0]);
				continue;
			}
			float u = segments > 0 ? (float)i / segments * curves : 0f;
			int k = Mathf.Min((int)u, curves - 1);
			float t = u - k;
			Vector3 p0 = SplineControl(splinePoints, k - 1, loop);
			Vector3 p1 = SplineControl(splinePoints, k, loop);
			Vector3 p2 = SplineControl(splinePoints, k + 1, loop);
			Vector3 p3 = SplineControl(splinePoints, k + 2, loop);
			line.SetPoint(i, CatmullRom(p0, p1, p2, p3, t));
		}
	}

	public static void MakeSplineInLine(VectorLine line, Vector2[] splinePoints, int segments, bool loop)
	{
		Vector3[] p = new Vector3[splinePoints.Length];
		for (int i = 0; i < p.Length; i++)
		{
			p[i] = new Vector3(splinePoints[i].x, splinePoints[i].y, 0f);
		}
		MakeSplineInLine(line, p, segments, loop);
	}

	static Vector3 SplineControl(Vector3[] p, int i, bool loop)
	{
		int n = p.Length;
		if (loop)
		{
			return p[((i % n) + n) % n];
		}
		return p[Mathf.Clamp(i, 0, n - 1)];
	}

	static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	/// <summary>
	/// The point a fraction (0..1) of the way along the line's whole length, following its
	/// segments.
	/// </summary>
	public static Vector3 GetLinePoint3D01(VectorLine line, float distance01)
	{
		List<Vector3[]> segments = Segments(line, null);
		if (segments.Count == 0)
		{
			return line.PointCount > 0 ? line.GetPoint(0) : Vector3.zero;
		}
		float total = 0f;
		foreach (Vector3[] s in segments)
		{
			total += Vector3.Distance(s[0], s[1]);
		}
		float wanted = Mathf.Clamp01(distance01) * total;
		foreach (Vector3[] s in segments)
		{
			float len = Vector3.Distance(s[0], s[1]);
			if (wanted <= len)
			{
				return len > 0f ? s[0] + (s[1] - s[0]) * (wanted / len) : s[0];
			}
			wanted -= len;
		}
		return segments[segments.Count - 1][1];
	}

	/// <summary>
	/// The segments of the line between minDrawIndex and maxDrawIndex, as point pairs, read in
	/// the space of transformSpace when given.
	/// </summary>
	static List<Vector3[]> Segments(VectorLine line, Transform transformSpace)
	{
		List<Vector3[]> result = new List<Vector3[]>();
		int count = line.PointCount;
		int first = Mathf.Clamp(line.minDrawIndex, 0, Mathf.Max(count - 1, 0));
		int last = Mathf.Clamp(line.maxDrawIndex, 0, count - 1);
		if (line.lineType == LineType.Discrete)
		{
			for (int i = first - first % 2; i + 1 < count && i + 1 <= last; i += 2)
			{
				result.Add(new Vector3[] { InSpace(line, i, transformSpace), InSpace(line, i + 1, transformSpace) });
			}
		}
		else
		{
			for (int i = first; i < last; i++)
			{
				result.Add(new Vector3[] { InSpace(line, i, transformSpace), InSpace(line, i + 1, transformSpace) });
			}
		}
		return result;
	}

	static Vector3 InSpace(VectorLine line, int i, Transform transformSpace)
	{
		Vector3 p = line.GetPoint(i);
		return transformSpace != null ? transformSpace.TransformPoint(p) : p;
	}

	static void Build(VectorLine line, Transform transformSpace)
	{
		List<Vector3[]> segments = Segments(line, transformSpace);
		Transform own = line.vectorObject != null ? line.vectorObject.transform : null;
		Vector3 viewDir = vectorCamera != null ? vectorCamera.transform.forward : Vector3.forward;
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> tris = new List<int>();
		float half = line.lineWidth / 2f;
		float repeat = line.textureScale > 0f && line.lineWidth > 0f ? line.lineWidth * line.textureScale : 0f;
		bool weld = line.joins == Joins.Weld && line.lineType != LineType.Discrete && segments.Count > 1;
		if (weld)
		{
			// One vertex pair per point; corners take the mitre of the two neighbouring segments.
			int n = segments.Count + 1;
			float along = 0f;
			for (int i = 0; i < n; i++)
			{
				Vector3 p = i < segments.Count ? segments[i][0] : segments[i - 1][1];
				Vector3 side;
				if (i == 0)
				{
					side = Across(segments[0][0], segments[0][1], viewDir);
				}
				else if (i == segments.Count)
				{
					side = Across(segments[i - 1][0], segments[i - 1][1], viewDir);
				}
				else
				{
					Vector3 a = Across(segments[i - 1][0], segments[i - 1][1], viewDir);
					Vector3 b = Across(segments[i][0], segments[i][1], viewDir);
					Vector3 m = (a + b).normalized;
					float cos = Vector3.Dot(m, a);
					side = m == Vector3.zero ? a : m / Mathf.Max(cos, 0.25f);
				}
				if (i > 0)
				{
					along += Vector3.Distance(segments[i - 1][0], segments[i - 1][1]);
				}
				float u = repeat > 0f ? along / repeat : (float)i / segments.Count;
				verts.Add(ToLocal(own, p + side * half));
				verts.Add(ToLocal(own, p - side * half));
				uvs.Add(new Vector2(u, 1f));
				uvs.Add(new Vector2(u, 0f));
				if (i > 0)
				{
					int v = verts.Count - 4;
					tris.AddRange(new int[] { v, v + 2, v + 1, v + 1, v + 2, v + 3 });
				}
			}
		}
		else
		{
			foreach (Vector3[] s in segments)
			{
				Vector3 side = Across(s[0], s[1], viewDir) * half;
				float u = repeat > 0f ? Vector3.Distance(s[0], s[1]) / repeat : 1f;
				int v = verts.Count;
				verts.Add(ToLocal(own, s[0] + side));
				verts.Add(ToLocal(own, s[0] - side));
				verts.Add(ToLocal(own, s[1] + side));
				verts.Add(ToLocal(own, s[1] - side));
				uvs.Add(new Vector2(0f, 1f));
				uvs.Add(new Vector2(0f, 0f));
				uvs.Add(new Vector2(u, 1f));
				uvs.Add(new Vector2(u, 0f));
				tris.AddRange(new int[] { v, v + 2, v + 1, v + 1, v + 2, v + 3 });
			}
		}
		if (line.mesh == null)
		{
			line.mesh = new Mesh();
			line.mesh.name = "Vector " + line.name;
		}
		line.mesh.Clear();
		line.mesh.vertices = verts.ToArray();
		line.mesh.uv = uvs.ToArray();
		line.mesh.triangles = tris.ToArray();
		line.mesh.RecalculateNormals();
		line.mesh.RecalculateBounds();
		if (line.vectorObject != null)
		{
			MeshFilter filter = line.vectorObject.GetComponent<MeshFilter>();
			if (filter != null)
			{
				filter.sharedMesh = line.mesh;
			}
		}
	}

	/// <summary>
	/// Unit vector across the segment, at right angles to it and to the view direction.
	/// </summary>
	static Vector3 Across(Vector3 a, Vector3 b, Vector3 viewDir)
	{
		Vector3 dir = b - a;
		Vector3 side = Vector3.Cross(viewDir, dir);
		if (side.sqrMagnitude < 1e-12f)
		{
			side = Vector3.Cross(Vector3.up, dir);
		}
		if (side.sqrMagnitude < 1e-12f)
		{
			side = Vector3.right;
		}
		return side.normalized;
	}

	static Vector3 ToLocal(Transform own, Vector3 p)
	{
		return own != null ? own.InverseTransformPoint(p) : p;
	}

	/// <summary>
	/// Builds a solid wall from a 2D polyline under parent: the line is widened to lineWidth and
	/// its outline pushed back from z 0 to z depth. The outline faces become three children by
	/// the way they face: name + " top" (facing up, topMaterial), name + " down" (facing down,
	/// topMaterial) and name + " side" (the rest, sideMaterial); the flat strip itself is
	/// "Vector " + name with fillMaterial. Side textures repeat once per lineWidth along the line
	/// and textureTiles times over the depth. An Open (or Continuous) line gets end caps; Weld
	/// mitres the corners.
	/// </summary>
	public static GameObject[] DrawMeshFromLines(string name, Vector2[] points, Transform parent, Material sideMaterial, Material topMaterial, Material fillMaterial, int textureTiles, float lineWidth, float depth, LineType lineType, Joins joins)
	{
		int n = points == null ? 0 : points.Length;
		if (n < 2)
		{
			return new GameObject[0];
		}
		float half = lineWidth / 2f;
		// Offsets of each point to the left of the direction of travel (mitred when welded).
		Vector2[] left = new Vector2[n];
		for (int i = 0; i < n; i++)
		{
			Vector2 before = i > 0 ? LeftOf(points[i - 1], points[i]) : Vector2.zero;
			Vector2 after = i < n - 1 ? LeftOf(points[i], points[i + 1]) : Vector2.zero;
			if (i == 0)
			{
				left[i] = after;
			}
			else if (i == n - 1 || joins != Joins.Weld)
			{
				left[i] = i == n - 1 ? before : (before + after).normalized;
			}
			else
			{
				Vector2 m = (before + after).normalized;
				float cos = Vector2.Dot(m, before);
				left[i] = m == Vector2.zero ? before : m / Mathf.Max(cos, 0.25f);
			}
			left[i] *= half;
		}
		Vector3[] l = new Vector3[n];
		Vector3[] r = new Vector3[n];
		for (int i = 0; i < n; i++)
		{
			l[i] = new Vector3(points[i].x + left[i].x, points[i].y + left[i].y, 0f);
			r[i] = new Vector3(points[i].x - left[i].x, points[i].y - left[i].y, 0f);
		}

		// The outline as edges (a to b), each with its outward direction.
		List<Vector3[]> edges = new List<Vector3[]>();
		for (int i = 0; i < n - 1; i++)
		{
			edges.Add(new Vector3[] { l[i], l[i + 1] });
			edges.Add(new Vector3[] { r[i + 1], r[i] });
		}
		if (lineType != LineType.Discrete)
		{
			edges.Add(new Vector3[] { r[0], l[0] });
			edges.Add(new Vector3[] { l[n - 1], r[n - 1] });
		}

		WallPart top = new WallPart();
		WallPart down = new WallPart();
		WallPart side = new WallPart();
		float tiles = textureTiles > 0 ? textureTiles : 1;
		foreach (Vector3[] e in edges)
		{
			Vector3 dir = e[1] - e[0];
			if (dir.sqrMagnitude < 1e-12f)
			{
				continue;
			}
			// The outline runs with the strip on its right, so outward is to the left.
			Vector3 outward = new Vector3(-dir.y, dir.x, 0f).normalized;
			WallPart part = outward.y > 0.5f ? top : (outward.y < -0.5f ? down : side);
			float u = lineWidth > 0f ? dir.magnitude / lineWidth : 1f;
			part.AddQuad(e[0], e[1], e[1] + new Vector3(0f, 0f, depth), e[0] + new Vector3(0f, 0f, depth), u, tiles);
		}

		WallPart strip = new WallPart();
		float stripU = 0f;
		for (int i = 0; i < n - 1; i++)
		{
			float len = lineWidth > 0f ? Vector2.Distance(points[i], points[i + 1]) / lineWidth : 1f;
			strip.AddQuad(r[i], r[i + 1], l[i + 1], l[i], len, 1f, stripU);
			stripU += len;
		}

		List<GameObject> made = new List<GameObject>();
		made.Add(top.Make(name + " top", parent, topMaterial));
		made.Add(down.Make(name + " down", parent, topMaterial));
		made.Add(side.Make(name + " side", parent, sideMaterial));
		made.Add(strip.Make("Vector " + name, parent, fillMaterial));
		made.RemoveAll(go => go == null);
		return made.ToArray();
	}

	static Vector2 LeftOf(Vector2 a, Vector2 b)
	{
		Vector2 d = b - a;
		Vector2 left = new Vector2(-d.y, d.x);
		return left.sqrMagnitude > 0f ? left.normalized : Vector2.zero;
	}

	/// <summary>
	/// Quads collected for one child object of DrawMeshFromLines.
	/// </summary>
	class WallPart
	{
		readonly List<Vector3> verts = new List<Vector3>();
		readonly List<Vector2> uvs = new List<Vector2>();
		readonly List<int> tris = new List<int>();

		public void AddQuad(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float u, float v)
		{
			AddQuad(a, b, c, d, u, v, 0f);
		}

		public void AddQuad(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float u, float v, float u0)
		{
			int i = verts.Count;
			verts.Add(a);
			verts.Add(b);
			verts.Add(c);
			verts.Add(d);
			uvs.Add(new Vector2(u0, 0f));
			uvs.Add(new Vector2(u0 + u, 0f));
			uvs.Add(new Vector2(u0 + u, v));
			uvs.Add(new Vector2(u0, v));
			tris.AddRange(new int[] { i, i + 1, i + 2, i, i + 2, i + 3 });
		}

		public GameObject Make(string objectName, Transform parent, Material material)
		{
			if (verts.Count == 0)
			{
				return null;
			}
			GameObject go = new GameObject(objectName);
			if (parent != null)
			{
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			}
			Mesh mesh = new Mesh();
			mesh.name = objectName;
			mesh.vertices = verts.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = tris.ToArray();
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = material;
			return go;
		}
	}
}

namespace SimpleVectorLineExample
{
	/// <summary>
	/// The example namespace of the vector-line library; the game only names it in a using.
	/// </summary>
	internal static class ExampleNamespace
	{
	}
}
