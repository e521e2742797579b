/*
 * Keeps one map asset bundle loaded across scene changes and returns map prefabs from it.
 * Initialize starts a coroutine that loads the bundle in the background from a per-platform folder
 * under streaming assets. GetMapPrefab loads the bundle synchronously when it is not there yet.
 * Android reads the bundle through WWW and other platforms read it from file. The request fields
 * are shared, so the synchronous path can pick up a request the coroutine has already started.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class MapLoader : Singleton<MapLoader>
{
	/// <summary>
	/// Stays null until a load succeeds, so GetMapPrefab tries loading again after a failed
	/// attempt.
	/// </summary>
	private AssetBundle _mapAssetBundle;
	private WWW _mapAssetBundleWww;
	private AssetBundleCreateRequest _bundleLoadRequest;

	void Awake() {
		// Keeping this object across scene loads keeps the loaded bundle too, so maps in later
		// scenes need no reload.
		DontDestroyOnLoad(gameObject);
	}

	public void Initialize() {
		if (_mapAssetBundle == null) {
			StartCoroutine(LoadMapAssetBundleAsync());
		}
	}

	/// <summary>
	/// Folder names: the value starts as "Steam" and each later match overwrites it. Any unlisted
	/// platform, such as a Windows player, uses the Steam folder. On a Linux player the result is
	/// streamingAssetsPath/AssetBundles/Linux/maps.
	/// </summary>
	private string GetAssetBundlePath() {
		var mapPlatform = "Steam";
		
		if (Application.platform == RuntimePlatform.PS4) {
			mapPlatform = "PS4";
		}

		if (Application.platform == RuntimePlatform.Android)
        {
			mapPlatform = "Android";
		}

		if (Application.platform == RuntimePlatform.OSXPlayer)
        {
			mapPlatform = "OSX";
		}

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
			mapPlatform = "OSX";
		}

		if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
			mapPlatform = "Linux";
		}

		return Path.Combine(Path.Combine(Path.Combine(Application.streamingAssetsPath, "AssetBundles"), mapPlatform), "maps");
	}

	/// <summary>
	/// Yields until the request completes and then takes its bundle. On failure it only logs,
	/// leaving the field null.
	/// </summary>
	private IEnumerator LoadMapAssetBundleAsync() {

		
		if (Application.platform == RuntimePlatform.Android) {
			_mapAssetBundleWww = new WWW(GetAssetBundlePath());
			yield return _mapAssetBundleWww;

			_mapAssetBundle = _mapAssetBundleWww.assetBundle;
		}
        else
        {
			_bundleLoadRequest = AssetBundle.LoadFromFileAsync(GetAssetBundlePath());
            yield return _bundleLoadRequest;

            _mapAssetBundle = _bundleLoadRequest.assetBundle;
        }

		if (_mapAssetBundle == null) {
			Debug.LogError("Failed to load Map AssetBundle");
		}
	}

	/// <summary>
	/// Synchronous load used by GetMapPrefab. On success _mapAssetBundle holds the bundle.
	/// </summary>
	private void LoadMapAssetBundle() {


		// On Android the bundle comes only through WWW, so this waits for the background load,
		// starting it when none was started.
		if (Application.platform == RuntimePlatform.Android)
        {
			if (_mapAssetBundleWww == null) {
				_mapAssetBundleWww = new WWW(GetAssetBundlePath());
			}
			while (!_mapAssetBundleWww.isDone) {
			}
			_mapAssetBundle = _mapAssetBundleWww.assetBundle;
			return;
        }

        // A bundle already loading in the background can't be loaded again, so its request
        // finishes the load instead.
        _mapAssetBundle = _bundleLoadRequest != null ? _bundleLoadRequest.assetBundle : AssetBundle.LoadFromFile(GetAssetBundlePath());
        if (_mapAssetBundle == null) {
            Debug.LogError("Failed to load Map AssetBundle");
            return;
        }
    }

	/// <summary>
	/// mapName is the asset name inside the bundle. Unity's LoadAsset returns null when no asset of
	/// that name and type exists.
	/// </summary>
	public GameObject GetMapPrefab(string mapName)
	{
		if (_mapAssetBundle == null) {
			LoadMapAssetBundle();
		}
		
		return _mapAssetBundle.LoadAsset<GameObject>(mapName);
	}
}
