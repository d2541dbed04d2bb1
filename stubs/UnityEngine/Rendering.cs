// Stand-in for Unity's rendering, audio and asset types. Nothing is drawn or heard: renderers,
// materials, text meshes, GUI elements, line renderers, particle emitters, animations and audio
// keep their state, particles run down their energy, each clip played is logged, cameras project
// with a real perspective, and Texture2D keeps pixels and writes real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds drawing, sound and asset state with no output. Renderer hands out a private Material
	/// copy the first time material is read. Texture2D keeps its colours in a flat array with row 0
	/// at the bottom and converts them to and from PNG bytes. Camera derives its pixel rectangle
	/// and aspect from the normalised rect and the fixed Screen size before it projects.
	/// </summary>
	[Serializable]
	public class Material : Object
	{
		[SerializeField] internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		public Material(string name, Color color) { this.name = name; this.color = color; }
		/// <summary>
		/// Only the name and colours are copied here, so matrices set with SetMatrix are lost,
		/// unlike Unity's copy constructor, which copies every property of the source.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { matrices[propertyName] = matrix; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public Material sharedMaterial;
		bool instanced;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>As in Unity, reading material gives this renderer its own copy first.</summary>
		public Material material
		{
			get
			{
				// The copy keeps the shared material's name here, whereas Unity renames the
				// instance it makes with an " (Instance)" suffix.
				if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = false; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1, endWidth = 1;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { if (index < positions.Length) positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement { public string text = string.Empty; }
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture
	{
		[SerializeField] Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width; m_Height = height;
			// The format and mipmap arguments are ignored, and every pixel starts as the same grey
			// whatever format is asked for.
			pixels = Enumerable.Repeat(new Color(0.8f, 0.8f, 0.8f, 0.8f), width * height).ToArray();
		}
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = color; }
		/// <summary>
		/// Apply does nothing here, while in Unity it uploads the pixels changed by SetPixel to the
		/// GPU.
		/// </summary>
		public void Apply() { }
		bool Resize(int width, int height) { m_Width = width; m_Height = height; pixels = new Color[width * height]; return true; }
		/// <summary>Nothing is rendered here, so the screen reads back black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}

		/// <summary>An 8-bit RGBA PNG of the pixels, rows top first.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++) {
					Color c = pixels[y * m_Width + x];
					foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(Mathf.Floor(v * 255 + 0.5f), 0, 255));
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, m_Width); BigEndian(header, 4, m_Height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Reads an 8-bit PNG (grey, RGB or RGBA, not interlaced), as WWW.texture does.</summary>
		internal bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			int w = 0, h = 0, type = 0;
			MemoryStream idat = new MemoryStream();
			for (int at = 8; at + 8 <= data.Length;) {
				int length = (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
				string kind = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
				if (kind == "IHDR") {
					w = (data[at + 8] << 24) | (data[at + 9] << 16) | (data[at + 10] << 8) | data[at + 11];
					h = (data[at + 12] << 24) | (data[at + 13] << 16) | (data[at + 14] << 8) | data[at + 15];
					if (data[at + 16] != 8 || data[at + 20] != 0) return false;
					type = data[at + 17];
				}
				if (kind == "IDAT") idat.Write(data, at + 8, length);
				at += 12 + length;
			}
			int channels = type == 6 ? 4 : type == 2 ? 3 : type == 0 ? 1 : 0;
			if (channels == 0 || w == 0) return false;
			idat.Position = 0;
			MemoryStream rawStream = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(rawStream);
			byte[] raw = rawStream.ToArray();
			int stride = w * channels;
			byte[] prev = new byte[stride], row = new byte[stride];
			Resize(w, h);
			for (int y = 0; y < h; y++) {
				int filter = raw[y * (stride + 1)];
				for (int i = 0; i < stride; i++) {
					int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					int x = raw[y * (stride + 1) + 1 + i];
					int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
					int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					row[i] = (byte)(x + add);
				}
				for (int x = 0; x < w; x++) {
					float r = row[x * channels] / 255f;
					Color col = channels == 1 ? new Color(r, r, r, 1) : new Color(r, row[x * channels + 1] / 255f, row[x * channels + 2] / 255f, channels == 4 ? row[x * channels + 3] / 255f : 1);
					pixels[(h - 1 - y) * w + x] = col;
				}
				byte[] t = prev; prev = row; row = t;
			}
			return true;
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string kind, byte[] data)
		{
			byte[] len = new byte[4]; BigEndian(len, 0, data.Length); s.Write(len, 0, 4);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(kind).Concat(data).ToArray();
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in body) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			BigEndian(len, 0, (int)~crc); s.Write(len, 0, 4);
		}
	}

	public class TextAsset : Object
	{
		[SerializeField] string m_Text = string.Empty;
		public TextAsset(string name, string text) { this.name = name; m_Text = text; }
		public string text { get { return m_Text; } }
	}

	public class AudioClip : Object
	{
		[SerializeField] float m_Length;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; m_Length = length; }
		public float length { get { return m_Length; } }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Every clip played, in order, so muting can be seen.</summary>
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public float volume = 1;
		public void Play()
		{
			played.Add((clip != null ? clip.name : "(none)") + " at volume " + volume.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
		}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			played.Add((clip != null ? clip.name : "(none)") + " at volume " + volume.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public class AnimationState { public string name; public float speed = 1; }
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name gets a new state here, so this indexer never returns null,
				// whereas Unity returns null for a name with no clip.
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
	}

	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, size;
		public Color color;
	}

	/// <summary>Particles live in a list; each frame they move and their energy runs down.</summary>
	public class ParticleEmitter : Component
	{
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 1, maxEnergy = 1;
		public Vector3 worldVelocity;
		List<Particle> list = new List<Particle>();
		public int particleCount { get { return list.Count; } }
		public Particle[] particles { get { return list.ToArray(); } set { list = new List<Particle>(value); } }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				Emit(transform.position, worldVelocity, Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white);
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			list.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color });
		}
		internal void Tick(float dt)
		{
			for (int i = 0; i < list.Count; i++) {
				Particle p = list[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				list[i] = p;
			}
			list.RemoveAll(p => p.energy <= 0);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float aspect { get { return pixelRect.width / pixelRect.height; } }
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		float Tan { get { return Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / local.z / (Tan * aspect) * 0.5f + 0.5f, local.y / local.z / Tan * 0.5f + 0.5f, local.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 local = new Vector3((2 * v.x - 1) * Tan * aspect * v.z, (2 * v.y - 1) * Tan * v.z, v.z);
			return transform.position + transform.rotation * local;
		}
		Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 v = ScreenToViewportPoint(p);
			Vector3 dir = transform.rotation * new Vector3((2 * v.x - 1) * Tan * aspect, (2 * v.y - 1) * Tan, 1);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}
}
