// Stand-in for the engine's rendering, animation and asset types. Nothing is drawn or played:
// renderers, materials, textures, meshes, lines, clips and text assets hold their data only;
// an animation clip plays for its length, then stops.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		/// <summary>A valid, fully transparent PNG of this texture's size.</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width), h = Math.Max(1, height);
			var raw = new System.IO.MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				raw.Write(new byte[w * 4], 0, w * 4);
			}
			var z = new System.IO.MemoryStream();
			using (var zl = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
				raw.WriteTo(zl);
			var png = new System.IO.MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new List<byte>();
			ihdr.AddRange(BigEndian(w));
			ihdr.AddRange(BigEndian(h));
			ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			s.Write(BigEndian(data.Length), 0, 4);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in t.Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

		public static RenderTexture active;
		public bool Create() { return true; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;

		public Material() { }
		/// <summary>
		/// Only color, mainTexture and name are copied, so mainTextureScale resets to one. Unity's
		/// copy constructor copies every property of the source.
		/// </summary>
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NotCloned] Material instance;

		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				// The instance keeps the shared material's name. Unity names such a copy with an "
				// (Instance)" suffix.
				if (instance == null) instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				return instance;
			}
			set { instance = value; sharedMaterial = value; }
		}

		/// <summary>
		/// There is only ever one slot: the getter returns the single instance, and the setter
		/// keeps only the first element. Unity returns and sets one material per slot.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }

		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				return transform.WorldBounds(f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class LineRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		/// <summary>
		/// Indices are not checked against the vertices. Unity rejects triangles that point past
		/// the vertex count, whereas here the bad index first throws in RecalculateNormals.
		/// </summary>
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public void Clear() { verts = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; bounds = new Bounds(); }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(verts[triangles[i + 1]] - verts[triangles[i]], verts[triangles[i + 2]] - verts[triangles[i]]);
				n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			// The shared mesh itself is returned. Unity's getter first makes the renderer its own
			// copy, so edits here also change every other filter sharing this mesh.
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;

		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable<AnimationState>
	{
		public AnimationClip clip;
		[NotCloned] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NotCloned] readonly List<string> queued = new List<string>();
		public List<AnimationClip> clips = new List<AnimationClip>();

		static readonly List<Animation> all = new List<Animation>();

		public Animation() { all.Add(this); }

		AnimationState State(string name)
		{
			AnimationState s;
			if (states.TryGetValue(name, out s)) return s;
			AnimationClip c = clips.FirstOrDefault(x => x.name == name);
			if (c == null && clip != null && clip.name == name) c = clip;
			if (c == null) return null;
			s = new AnimationState { name = name, clip = c };
			states[name] = s;
			return s;
		}

		public AnimationState this[string name] { get { return State(name); } }

		public void AddClip(AnimationClip c, string name)
		{
			c.name = name;
			clips.Add(c);
		}

		public bool Play(string name)
		{
			AnimationState s = State(name);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states.Values) o.enabled = false;
			s.enabled = true;
			// Time always restarts. Unity does not rewind a clip that is already playing when Play
			// is called on it again.
			s.time = s.speed < 0f ? s.length : 0f;
			return true;
		}

		/// <summary>Queue waits until what plays now has ended.</summary>
		public bool Play(string name, AnimationPlayMode mode)
		{
			if (mode == AnimationPlayMode.Queue && isPlaying && State(name) != null)
			{
				queued.Add(name);
				return true;
			}
			return Play(name);
		}
		public bool Play() { return clip != null && Play(clip.name); }

		public void Stop() { queued.Clear(); foreach (AnimationState s in states.Values) s.enabled = false; }

		public bool isPlaying { get { return states.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.enabled; }
		public void Sample() { }

		public IEnumerator<AnimationState> GetEnumerator() { foreach (AnimationClip c in clips) State(c.name); return states.Values.ToList().GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal static void AdvanceAll(float dt)
		{
			all.RemoveAll(a => a.destroyed);
			foreach (Animation a in all.ToList())
			{
				if (a.gameObject == null || a.gameObject.isPrefab || !a.gameObject.activeInHierarchy || !a.enabled) continue;
				foreach (AnimationState s in a.states.Values)
				{
					if (!s.enabled) continue;
					s.time += dt * s.speed;
					if (s.time >= s.length || s.time < 0f) s.enabled = false;
				}
				if (!a.isPlaying && a.queued.Count > 0)
				{
					string next = a.queued[0];
					a.queued.RemoveAt(0);
					a.Play(next);
				}
			}
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }

		public TextAsset() { }

		/// <summary>A text asset made in code (the player registers resources this way).</summary>
		public TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
			bytes = System.Text.Encoding.UTF8.GetBytes(text);
		}
	}
}
