// Stand-in for Unity's engine (UnityEngine): built-in components and assets - colliders, renderers,
// camera, text mesh, particles, audio, animation, textures, sprites. Nothing is drawn or heard:
// they keep the state the game sets and reads.
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// Ray against the box in its own space (rotation and scale count); a ray starting inside misses, as in Unity.
		internal bool Intersect(Vector3 origin, Vector3 dir, out float dist)
		{
			var o = transform.InverseTransformPoint(origin) - center;
			var d = transform.InverseTransformVector(dir);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float h = Math.Abs(size[i]) / 2;
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -h || o[i] > h) { dist = 0; return false; } continue; }
				float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(a, b)); tmax = Math.Min(tmax, Math.Max(a, b));
			}
			dist = tmin;
			return tmin <= tmax && tmin >= 0;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		public Material() { m_Name = "Default-Material"; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string name) => colors.GetValueOrDefault(name);
		public void SetColor(string name, Color c) => colors[name] = c;
	}

	public enum ForceMode { Force = 0, Impulse = 1 }

	// No simulation: forces (mass 1) only change the velocity the game reads back.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Impulse ? f : f * Time.deltaTime;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
	}

	// Each renderer has its own material (made on first use; a clone gets a new one).
	public class Renderer : Behaviour
	{
		Material m_Material;
		public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public enum TextAnchor { MiddleCenter = 4 }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	// Orthographic camera over the 640x1136 screen (or its target texture).
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public RenderTexture targetTexture;
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => (float)pixelWidth / pixelHeight;
		public static Camera main => Engine.AllLive().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public void Render() { } // nothing is drawn
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			return transform.position + transform.rotation * new Vector3((p.x / pixelWidth * 2 - 1) * w, (p.y / pixelHeight * 2 - 1) * h, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / w + 1) / 2 * pixelWidth, (l.y / h + 1) / 2 * pixelHeight, l.z);
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float duration = 5;   // Unity's default; Play plays the system once, for its duration
		float end = -1;
		public bool isPlaying => Engine.Time < end;
		public void Play() => end = Engine.Time + duration;
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { m_Name = name };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
	}

	public enum WrapMode { Once = 1, Loop = 2 }

	// Holds no clips: there is nothing to play.
	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public bool Play() => false;
		public bool Play(string animation) => false;
		public void Stop() { }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	// Pixels are not kept: a texture is its size; EncodeToPNG writes a valid blank PNG of that size.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// Reads the size from PNG data; like Unity, other data gives an 8x8 texture and false.
		public bool LoadImage(byte[] data)
		{
			bool png = data.Length >= 24 && data[0] == 0x89 && data[1] == 'P';
			width = png ? BE(data, 16) : 8; height = png ? BE(data, 20) : 8;
			return png;
		}
		static int BE(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

		public byte[] EncodeToPNG()
		{
			var raw = new byte[(width * 3 + 1) * height];
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new byte[13];
			Put(ihdr, 0, width); Put(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			Put(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint c = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) { c ^= b[i]; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1)); }
			Put(b, 8 + data.Length, (int)~c);
			s.Write(b);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}
}
