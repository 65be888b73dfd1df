using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WELDAZO.AssetRefs
{
	public static class BundleManager
	{
		public static string BuildTarget { get { return "Android"; } }
		private static bool _initialized;
		private static AssetBundleManifest _manifest;
		private static readonly Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>(20);

		private static int _bundlesVersion;

		public static IEnumerator Init()
		{
			if (_initialized)
				yield break;

			// Takes the part after the last dot of the app version, so "1.4.12" gives 12. A
			// non-numeric suffix throws here.
			_bundlesVersion = int.Parse(Application.version.Substring(Application.version.LastIndexOf(".") + 1));
			yield return LoadBundleCore(BuildTarget);

			// The key is lower-cased because LoadBundleCore stores every bundle under its
			// lower-cased name.
			_manifest = _loadedBundles[BuildTarget.ToLower()].LoadAsset<AssetBundleManifest>("AssetBundleManifest");
			_initialized = true;
		}

		public static IEnumerator LoadAllBundleHeadersAsync(System.Action<float> progressCallback)
		{
			// Needs Init to have finished first, because _manifest is read right after this.
			_bundlesVersion = int.Parse(Application.version.Substring(Application.version.LastIndexOf(".") + 1));

			//Performance tip: This call is really costly, if you need it you might consider just storing the bundle lists ahead of time vs every time. 
			var bundleNames = _manifest.GetAllAssetBundles();

			foreach (var s in bundleNames)
			{
				Debug.Log("[BundleManager] - Manifest has: " + s);
			}

			//After you get this, the asset bundles are actually really small in memory.
			//The vast majority of the memory is in loaded asset which if you look at unity documentation, you actually have to call unload individually.

			//So loading all the bundles and storing them is less of a hit then you would think.
			for (var i = 0; i < bundleNames.Length; i++)
			{
				// This check is needed because LoadBundleCore uses Add, which throws on a name
				// already loaded.
				if (!_loadedBundles.ContainsKey(bundleNames[i].ToLower()))
					yield return LoadBundleCore(bundleNames[i]);

				//Call the progress anyway even if it's cached
				if (progressCallback != null)
					try { progressCallback(i / (float)bundleNames.Length); } catch (System.Exception ex) { Debug.LogException(ex); }
			}
		}

		public static void LoadSceneBundle(string sceneName)
		{
			var bundle = LoadBundle(sceneName.ToLower());
		}

		/// <summary>
		/// This name is not lower-cased here, so callers must pass the lower-case key.
		/// </summary>
		public static AssetBundle LoadBundle(string bundleName)
		{
			AssetBundle bundle;
			if (_loadedBundles.TryGetValue(bundleName, out bundle))
				return bundle;
			else
			{
				Debug.LogError("[BundleManager] - LoadBundle bundle " + bundleName + " does not exists :(");
				return null;
			}
		}

		public static IEnumerator LoadBundleAsync(string bundleName, bool loadDependencies = true)
		{
			//Cached, return it
			AssetBundle bundle;
			if (_loadedBundles.TryGetValue(bundleName.ToLower(), out bundle))
				yield break;

			yield return LoadBundleCore(bundleName);
		}

		public static T LoadAssetFromBundle<T>(string bundleName, string assetName) where T : Object
		{
			var bundle = LoadBundle(bundleName);
			
			// this is here in order to support fetching monobehaviours.  You can't pull those out from the bundle - only the gameobjects that have them attached
			if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
			{
				var go = bundle.LoadAsset<GameObject>(assetName);
				if (go != null)
					return go.GetComponent<T>();
				return null;
			}

			return bundle.LoadAsset<T>(assetName);
		}

		private static IEnumerator LoadBundleCore(string bundleName)
		{
			//for local, on-device binaries.  this works in the editor
			string path = Application.streamingAssetsPath + "/Bundles/" + BuildTarget + "/" + bundleName;
			Debug.Log("[BundleManager] - Loading Bundle: " + bundleName + " from: " + path);

			var bundle = AssetBundle.LoadFromFile(path);

			_loadedBundles.Add(bundleName.ToLower(), bundle);
			// The file loads synchronously above, so this only waits one frame.
			yield return null;
		}
	}
}
