// Stand-in for the Unity engine: an AssetBundle is a zip of named assets; what it lacks, or cannot build from bytes, is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>
	/// Reads its bytes as a zip. Assets are looked up like the engine does, case-insensitively by the entry's name
	/// without folder and extension (or by its whole path). An entry gives, by what is asked: Texture2D (LoadImage of
	/// the bytes), Sprite over such a texture, TextAsset, AudioClip; a GameObject is a blank prefab (holding an
	/// AudioSource with the clip when the entry is a sound). A missing asset, or one of another type, is a blank
	/// placeholder of the asked type named as asked (missing art). Prefabs are active but outside the scene.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd" };
		static readonly string[] soundExt = { ".ogg", ".wav", ".mp3", ".aif", ".aiff" };
		readonly List<string> paths = new List<string>();
		readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();
		readonly Dictionary<string, string> byName = new Dictionary<string, string>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The bundle in the bytes, or null (with an error logged) when they are not a zip.</summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var ab = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						string path = e.FullName.Replace('\\', '/');
						ab.paths.Add(path);
						ab.data[path] = ms.ToArray();
						string key = Path.GetFileNameWithoutExtension(path).ToLowerInvariant();
						if (!ab.byName.ContainsKey(key)) ab.byName[key] = path;
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			return ab;
		}

		string Find(string name)
		{
			if (name == null) return null;
			string n = name.Replace('\\', '/').ToLowerInvariant();
			string path = paths.FirstOrDefault(p => p.ToLowerInvariant() == n);
			if (path != null) return path;
			byName.TryGetValue(Path.GetFileNameWithoutExtension(n), out path);
			return path;
		}

		public bool Contains(string name) { return Find(name) != null; }
		public string[] GetAllAssetNames() { return paths.Select(p => p.ToLowerInvariant()).ToArray(); }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			if (destroyed) return null;
			string path = Find(name);
			if (path == null) return Load(null, name, type == typeof(Object) ? typeof(GameObject) : type);
			return Load(path, Path.GetFileNameWithoutExtension(path), type == typeof(Object) ? Natural(path) : type);
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true }; }

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>Each entry whose kind gives that type (images also give sprites).</summary>
		public Object[] LoadAllAssets(Type type)
		{
			if (destroyed) return new Object[0];
			var list = new List<Object>();
			foreach (string p in paths)
			{
				Type t = Natural(p);
				if (type == typeof(Sprite) && t == typeof(Texture2D)) t = typeof(Sprite);
				if (type.IsAssignableFrom(t)) list.Add(Load(p, Path.GetFileNameWithoutExtension(p), t));
			}
			return list.ToArray();
		}

		/// <summary>Frees the bundle; with true the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
			loaded.Clear();
			destroyed = true;
		}

		static Type Natural(string path)
		{
			string ext = Path.GetExtension(path).ToLowerInvariant();
			if (imageExt.Contains(ext)) return typeof(Texture2D);
			if (soundExt.Contains(ext)) return typeof(AudioClip);
			if (ext == ".prefab") return typeof(GameObject);
			if (ext == ".mat") return typeof(Material);
			if (ext == ".controller") return typeof(RuntimeAnimatorController);
			return typeof(TextAsset);
		}

		// The same asset each time it is asked for with the same type, like the engine.
		Object Load(string path, string name, Type type)
		{
			string key = (path ?? "?" + name.ToLowerInvariant()) + "|" + type.FullName;
			Object o;
			if (loaded.TryGetValue(key, out o)) return o;
			o = Build(path == null ? null : data[path], path != null && Natural(path) == typeof(AudioClip), name, type);
			if (o != null) { o.name = name; loaded[key] = o; }
			return o;
		}

		static Object Build(byte[] bytes, bool sound, string name, Type type)
		{
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				var tex = new Texture2D(2, 2) { name = name };
				if (bytes != null) tex.LoadImage(bytes);
				return tex;
			}
			if (type == typeof(Sprite))
			{
				var tex = (Texture2D)Build(bytes, false, name, typeof(Texture2D));
				return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			if (type == typeof(TextAsset)) return new TextAsset(bytes ?? new byte[0]);
			if (type == typeof(Material)) return new Material((Shader)null);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name) { isAsset = true };
				GameObject.roots.Remove(go);
				if (sound) go.AddComponent<AudioSource>().clip = new AudioClip { name = name };
				if (type == typeof(GameObject)) return go;
				return go.GetComponent(type) ?? go.AddComponent(type);
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			return (Object)Activator.CreateInstance(type);
		}
	}
}
