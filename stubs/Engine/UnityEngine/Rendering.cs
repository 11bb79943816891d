// Stand-in for the Unity engine: textures, sprites, materials, meshes, renderers, animators, canvases and cameras as plain holders of what is set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	/// <summary>Holds its pixels; LoadImage keeps the bytes and reads a PNG's size from its IHDR chunk.</summary>
	public class Texture2D : Texture
	{
		public byte[] imageBytes;
		Color[] pixels;
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		/// <summary>
		/// Only a PNG header is read. Any other data, JPEG included, gives false, and the pixels
		/// become a blank array of the header's size rather than the decoded image as in Unity.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			imageBytes = data;
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			pixels = new Color[width * height];
			return true;
		}
		/// <summary>
		/// There is no length check here, unlike Unity, which rejects an array whose length differs
		/// from width times height.
		/// </summary>
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// Does nothing here, whereas in Unity Apply uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool mipmaps) { }
		/// <summary>
		/// Returns the bytes last given to LoadImage, or null if none were given, not an encoding
		/// of the current pixels as in Unity.
		/// </summary>
		public byte[] EncodeToPNG() { return imageBytes; }
		public byte[] EncodeToJPG() { return imageBytes; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int depth) { width = w; height = h; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;
		public static Sprite Create(Texture2D tex, Rect rect, Vector2 pivot) { return Create(tex, rect, pivot, 100f); }
		public static Sprite Create(Texture2D tex, Rect rect, Vector2 pivot, float ppu)
		{
			return new Sprite { texture = tex, rect = rect, pivot = pivot, pixelsPerUnit = ppu, name = tex != null ? tex.name : "" };
		}
		/// <summary>
		/// Centred on the origin whatever the pivot, and pivot keeps the value passed to Create.
		/// Unity offsets the bounds by the pivot and reports pivot in pixels.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Never null here, whereas Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; foreach (var p in source.props) props[p.Key] = p.Value; }
		public void SetTextureOffset(string prop, Vector2 offset) { props[prop + "_ST"] = offset; if (prop == "_MainTex") mainTextureOffset = offset; }
		public Vector2 GetTextureOffset(string prop) { object v; return props.TryGetValue(prop + "_ST", out v) ? (Vector2)v : Vector2.zero; }
		public void SetTexture(string prop, Texture t) { props[prop] = t; if (prop == "_MainTex") mainTexture = t; }
		public void SetColor(string prop, Color c) { props[prop] = c; if (prop == "_Color") color = c; }
		public Color GetColor(string prop) { object v; return props.TryGetValue(prop, out v) ? (Color)v : (prop == "_Color" ? color : Color.white); }
		public void SetFloat(string prop, float f) { props[prop] = f; }
		public float GetFloat(string prop) { object v; return props.TryGetValue(prop, out v) ? (float)v : 0f; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material sharedMaterial;
		/// <summary>Like the engine, the first read makes the renderer its own copy of the shared material.</summary>
		public Material material
		{
			get { if (mat == null) mat = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); return mat; }
			set { mat = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
	}
	/// <summary>Like the engine, the first read of mesh makes the filter its own mesh.</summary>
	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class RuntimeAnimatorController : Object { }

	/// <summary>Holds the controller, the state last played and the parameters set.</summary>
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public string currentState;
		public float stateTime;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public static int StringToHash(string name) { int h = unchecked((int)2166136261); foreach (char c in name) h = unchecked((h ^ c) * 16777619); return h; }
		public void Play(string state) { Play(state, -1, 0f); }
		public void Play(string state, int layer) { Play(state, layer, 0f); }
		public void Play(string state, int layer, float normalizedTime) { currentState = state; stateTime = normalizedTime; }
		public void Play(int hash) { Play(hash, -1, 0f); }
		public void Play(int hash, int layer) { Play(hash, layer, 0f); }
		public void Play(int hash, int layer, float normalizedTime) { currentState = hash.ToString(); stateTime = normalizedTime; }
		public void SetBool(string p, bool v) { parameters[p] = v; }
		public void SetFloat(string p, float v) { parameters[p] = v; }
		public int GetInteger(string p) { object v; return parameters.TryGetValue(p, out v) ? (int)v : 0; }
		public float GetFloat(string p) { object v; return parameters.TryGetValue(p, out v) ? (float)v : 0f; }
	}

	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public float scaleFactor = 1f;
	}
	public class CanvasRenderer : Component
	{
		public Color color = Color.white;
		public float alpha = 1f;
		public void SetColor(Color c) { color = c; }
		public Color GetColor() { return color; }
	}
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public class Font : Object
	{
		public int fontSize = 14;
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
