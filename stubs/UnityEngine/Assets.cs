// Stand-in for UnityEngine: assets (textures read from PNG/JPEG files, sprites, clips, materials), Resources from the shipped data folder, WWW over local files.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Textures, sprites, materials and text assets hold their values in memory. Resources and WWW
	/// fill them from local files, and pass image bytes to Texture2D.LoadImage.
	/// </summary>
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public class Texture : Object
	{
		internal int w = 2, h = 2;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; }
	}

	// keeps its pixels; reads the size (and nothing more) from PNG and JPEG data
	public class Texture2D : Texture
	{
		Color32[] pixels;
		byte[] encoded;
		Texture2D() { }
		public Texture2D(int width, int height) { w = width; h = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		Color32[] Pixels { get { if (pixels == null || pixels.Length != w * h) pixels = new Color32[w * h]; return pixels; } }
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode says,
		/// while Unity repeats them when the wrap mode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) { Pixels[y * w + x] = color; encoded = null; } }
		public Color[] GetPixels() { return Array.ConvertAll(Pixels, c => (Color)c); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { Color[] block = new Color[blockWidth * blockHeight]; for (int i = 0; i < block.Length; i++) block[i] = GetPixel(x + i % blockWidth, y + i / blockWidth); return block; }
		public void SetPixels(Color[] colors) { pixels = Array.ConvertAll(colors, c => (Color32)c); encoded = null; }
		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); encoded = null; }
		/// <summary>
		/// Copies nothing from the active render target, unlike Unity. It only drops the kept file
		/// bytes, so EncodeToPNG encodes the current pixels.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { encoded = null; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int width, int height) { w = width; h = height; pixels = null; encoded = null; return true; }

		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			if (data == null || !ReadSize(data, out iw, out ih)) { w = h = 8; pixels = null; return false; }
			// The pixels are not decoded: the next read allocates a fresh array of zero
			// (transparent black) pixels at the new size, where Unity would give the image's
			// colours.
			w = iw; h = ih; pixels = null; encoded = data;
			return true;
		}
		static bool ReadSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				for (int i = 2; i + 9 < d.Length;)
				{
					if (d[i] != 0xFF) { i++; continue; }
					int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = d[i + 5] << 8 | d[i + 6];
						width = d[i + 7] << 8 | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		public byte[] EncodeToPNG()
		{
			// A texture loaded from JPEG keeps its JPEG bytes, so it is encoded from its zeroed
			// pixels. The result is a blank PNG of the right size, not Unity's re-encoding of the
			// decoded picture.
			if (encoded != null && encoded[0] == 0x89) return (byte[])encoded.Clone();
			Color32[] px = Pixels;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = h - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a); }
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length, (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { new[] { head[4], head[5], head[6], head[7] }, data })
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			crc ^= 0xFFFFFFFF;
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { }
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; } = 1;
		public int frequency { get; internal set; } = 44100;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader, even for a name no shader has, where Unity returns null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<int, object> values = new System.Collections.Generic.Dictionary<int, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; values = new System.Collections.Generic.Dictionary<int, object>(source.values); name = source.name; }
		Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetFloat(string name, float value) { values[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { values[nameID] = value; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return values.TryGetValue(nameID, out object v) && v is float f ? f : 0f; }
		public void SetColor(string name, Color value) { values[Shader.PropertyToID(name)] = value; }
		public Color GetColor(string name) { return values.TryGetValue(Shader.PropertyToID(name), out object v) && v is Color c ? c : Color.white; }
		public void SetTexture(string name, Texture value) { values[Shader.PropertyToID(name)] = value; }
		public Texture GetTexture(string name) { return values.TryGetValue(Shader.PropertyToID(name), out object v) ? v as Texture : null; }
	}

	public class Mesh : Object { }
	public class Font : Object { }

	public class TextAsset : Object
	{
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		internal static TextAsset FromBytes(byte[] data) { return new TextAsset { bytes = data, text = System.Text.Encoding.UTF8.GetString(data) }; }
	}

	// reads ShippedDataFolder/<path>.<any extension> once; a missing file (and any ScriptableObject) gives a blank asset of the asked type
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		static readonly System.Collections.Generic.Dictionary<string, Object> loaded = new System.Collections.Generic.Dictionary<string, Object>();
		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (!loaded.TryGetValue(key, out Object found) || found == null) found = loaded[key] = Read(path, type);
			return found;
		}
		static Object Read(string path, Type type)
		{
			string file = null;
			string dir = Path.GetDirectoryName(Path.Combine(HostSettings.ShippedDataFolder, path));
			if (Directory.Exists(dir)) file = Array.Find(Directory.GetFiles(dir, Path.GetFileName(path) + ".*"), f => !f.EndsWith(".meta"));
			byte[] data = file != null ? File.ReadAllBytes(file) : null;
			string name = Path.GetFileName(path);
			if (type == typeof(Object)) type = data != null && Path.GetExtension(file) is string ext && (ext == ".png" || ext == ".jpg") ? typeof(Texture2D) : typeof(TextAsset);
			Object asset;
			if (type == typeof(TextAsset)) asset = data != null ? TextAsset.FromBytes(data) : new TextAsset();
			else if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
			{
				Texture2D t = new Texture2D(2, 2);
				if (data != null) t.LoadImage(data);
				asset = type == typeof(Sprite) ? Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)) : (Object)t;
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				ScriptableObject so = (ScriptableObject)Placeholders.Create(type);
				Placeholders.FillAsset(so);
				asset = so;
			}
			else if (type == typeof(GameObject)) asset = new GameObject(name, false) { isAsset = true, sceneValue = SceneManagement.SceneManager.AssetScene };
			else if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			else asset = (Object)Placeholders.Create(type);
			asset.name = name;
			return asset;
		}
		public static void UnloadUnusedAssets() { }
	}

	// local paths and file:// URLs are read at once; any other address fails as with no network
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public override bool keepWaiting { get { return false; } }

		public WWW(string url)
		{
			this.url = url;
			string path = null;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = new Uri(url).LocalPath;
			else if (url != null && !url.Contains("://")) path = url;
			if (path == null) { error = "Cannot resolve destination host"; return; }
			if (!File.Exists(path)) { error = "Cannot open file " + path; return; }
			bytes = File.ReadAllBytes(path);
		}

		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (error == null) t.LoadImage(bytes); return t; } }
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (error == null) tex.LoadImage(bytes); }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
