// Stand-in for Unity's AssetBundles kit: no asset server, so each asset loads at once: a ScriptableObject from <data>/AssetBundles/<bundle>/<asset>.json (null if none),
// a prefab as a blank placeholder carrying the component that its <asset>.json names ("component") with the Inspector values the file gives, art as a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() { }
		public abstract bool IsDone();
	}

	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		readonly UnityEngine.Object asset;

		public AssetBundleLoadAssetOperation(UnityEngine.Object asset) { this.asset = asset; }

		public override bool IsDone() { return true; }

		public T GetAsset<T>() where T : UnityEngine.Object { return asset as T; }
	}

	public static class AssetBundleManager
	{
		static readonly HashSet<string> loadedBundles = new HashSet<string>();

		// the assets come from the data folder, not from this address
		public static void SetSourceAssetBundleURL(string absolutePath) { }

		// the manifest needs no download: done at once
		public static AssetBundleLoadAssetOperation Initialize() { return new AssetBundleLoadAssetOperation(null); }

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			loadedBundles.Add(assetBundleName);
			return new AssetBundleLoadAssetOperation(Load(assetBundleName, assetName, type));
		}

		public static void UnloadAssetBundle(string assetBundleName) { loadedBundles.Remove(assetBundleName); }

		static UnityEngine.Object Load(string assetBundleName, string assetName, Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type)) {
				var path = Path.Combine(Settings.DataPath, "AssetBundles", assetBundleName, assetName + ".json");
				if (!File.Exists(path)) {
					return null;
				}
				var fromJson = typeof(JsonUtility).GetMethods().First(m => m.Name == "FromJson" && m.IsGenericMethodDefinition).MakeGenericMethod(type);
				var asset = (ScriptableObject)fromJson.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { File.ReadAllText(path) }, null)
					?? ScriptableObject.CreateInstance(type);
				asset.name = assetName;
				return asset;
			}
			var blank = Engine.Blank(type, assetName);
			var file = Path.Combine(Settings.DataPath, "AssetBundles", assetBundleName, assetName + ".json");
			if (blank is GameObject prefab && File.Exists(file)) {
				Carry(prefab, System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)).RootElement);
			}
			return blank;
		}

		// the prefab's component, its serialized fields (numbers, flags, enums by value) as the file gives them, set as the
		// Inspector's values are
		static void Carry(GameObject prefab, System.Text.Json.JsonElement values)
		{
			Inspector.Apply(prefab.AddComponent(Engine.FindType(values.GetProperty("component").GetString())), values);
		}
	}
}
