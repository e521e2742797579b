using System.IO;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps one map bundle for the whole session, because the object survives scene loads.
/// </summary>
public class MapLoader : Singleton<MapLoader>
{
	private AssetBundle _mapAssetBundle;

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Starts the async load only when no bundle is held yet.
	/// </summary>
	public void Initialize() {
		if (_mapAssetBundle == null) {
			StartCoroutine(LoadMapAssetBundleAsync());
		}
	}

	/// <summary>
	/// Platforms not listed, such as Windows, use "Steam". Example:
	/// StreamingAssets/AssetBundles/Android/maps.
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

	private IEnumerator LoadMapAssetBundleAsync() {

		
		// On Android the bundle is read through WWW; other platforms read it from file.
		if (Application.platform == RuntimePlatform.Android) {
			var www = new WWW(GetAssetBundlePath());
			yield return www;

			_mapAssetBundle = www.assetBundle;
		}
        else
        {
			var bundleLoadRequest = AssetBundle.LoadFromFileAsync(GetAssetBundlePath());
            yield return bundleLoadRequest;

            _mapAssetBundle = bundleLoadRequest.assetBundle;
        }

		if (_mapAssetBundle == null) {
			Debug.LogError("Failed to load Map AssetBundle");
		}
	}

	private void LoadMapAssetBundle() {


		// On Android this does nothing, so the bundle there comes only from the async load.
		if (Application.platform == RuntimePlatform.Android)
        {
			return;
        }

        _mapAssetBundle = AssetBundle.LoadFromFile(GetAssetBundlePath());
        if (_mapAssetBundle == null) {
            Debug.LogError("Failed to load Map AssetBundle");
            return;
        }
    }

	/// <summary>
	/// If the async load has not finished, the bundle is loaded synchronously first.
	/// </summary>
	public GameObject GetMapPrefab(string mapName)
	{
		if (_mapAssetBundle == null) {
			LoadMapAssetBundle();
		}
		
		var mapBundle = _mapAssetBundle.LoadAsset<GameObject>(mapName);
		return mapBundle;
	}
}
