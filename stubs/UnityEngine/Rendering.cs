// Stand-in for UnityEngine's rendering types. There is no renderer: these hold their data
// (enabled, material, texture, colour...). EncodeToPNG writes a real PNG of the texture's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using StandIn;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		/// <summary>
		/// Once made, nothing here clears this copy, so assigning sharedMaterial afterwards still
		/// leaves both getters returning the copy; in Unity that assignment makes the renderer use
		/// the new material.
		/// </summary>
		[NonSerialized] Material instance;

		/// <summary>The renderer's own copy once it has one, else the shared material.</summary>
		public Material sharedMaterial { get { return instance ?? shared; } set { shared = value; } }

		/// <summary>Like Unity, the first use makes this renderer's own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (instance == null) instance = shared == null ? new Material() : (Material)Instantiate(shared);
				return instance;
			}
			set { instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Color color = Color.white;
		public int renderQueue = 2000;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float v) ? v : 0f; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		/// <summary>
		/// The format and mipmap arguments are ignored and every pixel is held as a Color; Unity
		/// keeps the requested format and can build mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		internal Texture2D() : this(1, 1) { }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		/// <summary>
		/// Takes an array of any length with no size check; Unity rejects an array smaller than
		/// width times height.
		/// </summary>
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

		/// <summary>No frame is rendered, so what is read is blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		/// <summary>Takes the size from a PNG's header; the picture itself is not decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only bytes 1 to 3 of the PNG signature are checked, so JPEG data gives false here,
			// though Unity decodes JPEG too; a PNG's pixels are reset to default colours, not read
			// from the file.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			pixels = new Color[width * height];
			return true;
		}

		internal static Texture2D FromPng(byte[] data)
		{
			Texture2D tex = new Texture2D();
			return tex.LoadImage(data) ? tex : null;
		}

		static int ReadInt(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }

		/// <summary>A real PNG (8-bit RGBA) of the texture's size and pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			Chunk(png, "IDAT", compressed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float v) { return (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255); }

		static void WriteInt(byte[] d, int at, int v)
		{
			d[at] = (byte)(v >> 24);
			d[at + 1] = (byte)(v >> 16);
			d[at + 2] = (byte)(v >> 8);
			d[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc(body));
			s.Write(crc, 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		/// <summary>
		/// The depth argument is ignored; no depth buffer or pixel storage stands behind this
		/// texture.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public static class Graphics
	{
		/// <summary>Nothing is drawn.</summary>
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		/// <summary>The movie stand-in: prints what would play.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Player.Output.WriteLine("[movie] " + path);
			return true;
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Canvas : Behaviour { }

	public class TextMesh : Component
	{
		public string text;
	}

	/// <summary>A flat terrain at its object's height.</summary>
	public class Terrain : Behaviour
	{
		/// <summary>
		/// Ignores worldPosition and returns the object's world height; Unity measures the result
		/// from the terrain's own position, so a flat terrain there gives 0.
		/// </summary>
		public float SampleHeight(Vector3 worldPosition) { return transform.position.y; }
	}
}
