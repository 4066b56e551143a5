// Stand-in for Unity's assets: Sprite, Texture, AudioClip, Font, Material, Shader,
// RuntimeAnimatorController and TextAsset are blank placeholders named after what was asked;
// AssetBundle gives placeholders (or a template from Resources/prefabs.txt) for LoadAsset.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Texture : Object { }
	public sealed class Texture2D : Texture { }
	public sealed class Sprite : Object
	{
		public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
	}
	public sealed class AudioClip : Object
	{
		public int frequency => 44100;
	}
	public sealed class Font : Object { }
	/// <summary>
	/// Always empty, unlike Unity, which returns the asset's file contents.
	/// </summary>
	public sealed class TextAsset : Object { public string text => ""; }
	public class RuntimeAnimatorController : Object { }
	public sealed class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public sealed class AssetBundle : Object
	{
		public Object LoadAsset(string name) => Scenes.BundleAsset(this, name, null);
		public Object LoadAsset(string name, Type type) => Scenes.BundleAsset(this, name, type);
		public T LoadAsset<T>(string name) where T : Object => Scenes.BundleAsset(this, name, typeof(T)) as T;
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
		{
			var a = LoadAsset<T>(name);
			return a == null ? new T[0] : new[] { a };
		}
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
		/// <summary>
		/// The request is already done when returned, and only the file's existence is checked, not
		/// its contents.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
			new AssetBundleCreateRequest { done = true, assetBundle = File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null };
	}
	public sealed class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
	public sealed class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	public static class Resources
	{
		public static Object Load(string path) => Scenes.Load(path, null);
		public static Object Load(string path, Type systemTypeInstance) => Scenes.Load(path, systemTypeInstance);
		public static T Load<T>(string path) where T : Object => Scenes.Load(path, typeof(T)) as T;
		/// <summary>
		/// Both overloads always return an empty array, where Unity returns every matching asset
		/// under the path.
		/// </summary>
		public static Object[] LoadAll(string path) => new Object[0];
		public static T[] LoadAll<T>(string path) where T : Object => new T[0];
		// Loaded assets are not listed here: only the scene's objects, inactive ones too.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var list = new System.Collections.Generic.List<T>();
			foreach (var go in Engine.SceneObjects())
			{
				if (go is T g) list.Add(g);
				foreach (var c in go.comps) if (c is T t) list.Add(t);
			}
			return list.ToArray();
		}
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path), done = true };
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
	}

	public static class Caching
	{
		public static bool ready => true;
		public static bool compressionEnabled { get; set; } = true;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		/// <summary>
		/// Deletes nothing, unlike Unity, which clears the cache.
		/// </summary>
		public static bool CleanCache() => true;
	}
}
