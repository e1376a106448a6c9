/*
 * Downloads the content listed for one client and app version, and reports when it is done.
 * GetContentFromServer first reads a cached ContentVersion from persistent data and then fetches
 * the server's index JSON. Processjson picks the matching client and version entries, compares
 * them with the cache, and starts one download coroutine for each asset that is new or has a
 * higher version number. Each download ends by calling LoadedAssetCallback, which lowers the
 * shared amountOfAssetsStillToLoad counter; at zero it opens a scene or invokes the completion
 * callback. Asset bundles stay loaded with all their assets, while images and JSON files are
 * written under the persistent data path.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System;
using GARDEREL.Utility.Customisation;

/// <summary>
/// Root of the server index JSON: clients, each with versions, each listing its assets; a single
/// ContentVersion is also the shape read from cachedData.json.
/// </summary>
[System.Serializable]
public class ContentData {
	public List<ContentClient> clients;
}

[System.Serializable]
public class ContentClient {
	public string clientName;
	public List<ContentVersion> versions;
}

[System.Serializable]
public class ContentVersion {
	public string versionNumber;
	public string versionDate;
    public List<ContentObject> assets;
}

[System.Serializable]
public class ContentObject {
	public string name;
	public string type;
	public string folder;
	/// <summary>
	/// Compared with the cached asset's version to decide on a re-download, and for asset bundles
	/// also passed to Unity's bundle cache.
	/// </summary>
	public uint version;
}

public class ContentManager : MonoBehaviour {

	public static ContentManager instance;

	/// <summary>
	/// Outstanding downloads, plus one held while a batch is being started; LoadedAssetCallback
	/// finishes the run when it returns to zero.
	/// </summary>
	public int amountOfAssetsStillToLoad = 0;

	[Header("Data")]
	public ContentData data;
    public ContentClient client;

	/// <summary>
	/// Read from cachedData.json in persistent data, or null when that file does not exist.
	/// </summary>
	public ContentVersion cachedData;

	public string url = "https://content.example/";
	public string jsonFileName = "assetbundledata.json";

	public string clientName;

	[Header("Assets")]
	public List<AssetBundle> assetBundles;
	public List<UnityEngine.Object> assets;

	public bool openSceneOnComplete;
	[Header("Open on done")]
    public int sceneToOpenOnComplete = 1;
	Action completeCallback = null; 

    /// <summary>
    /// DontDestroyOnLoad keeps this object, with its loaded bundles and assets, alive across the
    /// scene load made on completion; the most recent Awake sets the static instance.
    /// </summary>
    void Awake() {
        DontDestroyOnLoad(this);
        instance = this;
	}

	/// <summary>
	/// Leaves any completeCallback set by an earlier call in place.
	/// </summary>
	public void GetContentFromServer( string clientName ) {
		this.clientName = clientName;
		StartCoroutine(GetJSONFromLocal("cachedData.json"));
	}

	public void GetContentFromServer(string clientName, Action callback) {
		completeCallback = callback;
		this.clientName = clientName;
		StartCoroutine(GetJSONFromLocal("cachedData.json"));
	}

	IEnumerator GetAssetBundleFromServer( string filename, string folder,uint version, Action callback ) {
		string uri = url + folder + filename;
		Debug.Log("Get AssetBundle From: " + uri);
		// Passing a version uses Unity's bundle cache, so a bundle already cached with that
		// version is loaded from the cache instead of downloaded; a CRC of 0 skips the CRC check.
		UnityWebRequest request = UnityWebRequest.GetAssetBundle(uri, version, 0);
		yield return request.Send();

		if( request.error != null ) {
			Debug.LogError(request.error);
		}else {
			AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
			assetBundles.Add(bundle);
			var loadedAssets = bundle.LoadAllAssets();
			assets.AddRange(loadedAssets);
			// Beyond being stored, only a bundle named lookbundle gets extra handling.
			switch ( bundle.name ) {
				case "lookbundle":
					Debug.Log("rip lookbundle");
					LoadLooksBundle(bundle, callback);
					break;
			}
		}
		request.Dispose();
		// Called on success and failure alike, so a failed bundle still counts as finished;
		// LoadLooksBundle does not call it itself, so this is the single decrement for a bundle.
		callback();
	}

	IEnumerator GetImageFromServer( string filename, string folder, string extension, uint version, Action callback ) {
		string uri = url + folder + filename + extension;
		Debug.Log("Get Image From: " + uri);

		string pathToSave = string.Empty;
		string dirToSave = string.Empty;

		using( UnityWebRequest www = UnityWebRequest.Get( uri ) ) {
			yield return www.Send();

			if( www.isNetworkError || www.isHttpError ) {
				Debug.LogError("Cannot connect to server: " + www.error);
			}else {

				// An empty folder saves straight into the persistent data path; otherwise the
				// folder is created first if it is missing.
				if(folder == string.Empty) 
					pathToSave = string.Format("{0}/{1}", Application.persistentDataPath, filename + extension);
				else {
					pathToSave = string.Format("{0}/{1}/{2}", Application.persistentDataPath, folder, filename + extension);
					dirToSave = string.Format("{0}/{1}", Application.persistentDataPath, folder);
				}

				// Nothing is written when the resolved path would leave the persistent data
				// folder, but the callback below still runs.
				if( !IsInsidePersistentData(pathToSave) ) {
					Debug.LogError("Invalid image path: " + pathToSave);
				}else {
					if( dirToSave != string.Empty ) {
						Debug.Log("DirToSave: " + dirToSave);
						if(!Directory.Exists(dirToSave)) {
							Directory.CreateDirectory(dirToSave);
						}
					}

					Debug.Log("Path to save Image: " + pathToSave);
					File.WriteAllBytes(pathToSave, www.downloadHandler.data);
				}
			}
		}
		callback();
	}

	IEnumerator GetJSONFileFromServer( string filename, string folder, uint version, Action callback ) {

		string uri = url + folder + filename + ".json";
		Debug.Log("Get Json From: " + uri);

		using( UnityWebRequest www = UnityWebRequest.Get( uri ) ) {
			yield return www.Send();

			if( www.isNetworkError || www.isHttpError ) {
				Debug.LogError("Cannot connect to server: " + www.error);
			}else {

				// The folder ends in a separator, as in the URL above, or is empty.
				string pathToSave = string.Format("{0}/{1}{2}.json", Application.persistentDataPath, folder, filename);
				if( !IsInsidePersistentData(pathToSave) ) {
					Debug.LogError("Invalid JSON path: " + pathToSave);
				}else {
					Debug.Log("Path to save JSON: " + pathToSave);
					// Creates any missing folders on the path and does nothing when they already
					// exist.
					Directory.CreateDirectory(Path.GetDirectoryName(pathToSave));
					File.WriteAllText(pathToSave, www.downloadHandler.text);
				}
			}
		}
		callback();
	}

	/// <summary>
	/// Both paths are made absolute, so ".." segments are resolved before comparing. The base gets
	/// exactly one trailing separator, so a sibling folder whose name merely starts with the same
	/// text does not match. The comparison is ordinal and case-sensitive, and the base path itself,
	/// without a trailing separator, returns false.
	/// </summary>
	private static bool IsInsidePersistentData(string path) {
		string basePath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(path);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Overwrites the current group and the grouped images of the ImagesWithKeys asset from
	/// Resources with those of the bundle's asset of the same name.
	/// </summary>
	public void LoadLooksBundle(AssetBundle bundle, Action callback) {
		ImagesWithKeysScriptableObject LookBundleScriptable = Resources.Load("ImagesWithKeys") as ImagesWithKeysScriptableObject;
		ImagesWithKeysScriptableObject ServerLookScriptable = bundle.LoadAsset<ImagesWithKeysScriptableObject>("ImagesWithKeys");
		LookBundleScriptable.CurrentGroup = ServerLookScriptable.CurrentGroup;
		LookBundleScriptable.GroupImagesWithKeys = ServerLookScriptable.GroupImagesWithKeys;
	}

	/// <summary>
	/// Uses JsonUtility for the cache file, while the server index is read with Newtonsoft in
	/// Processjson.
	/// </summary>
	IEnumerator GetJSONFromLocal(string filename) {
		string pathToJsonData = string.Format("{0}/{1}", Application.persistentDataPath, filename);

		if(File.Exists(pathToJsonData)) {
			Debug.Log("Cached Data");
			cachedData = JsonUtility.FromJson<ContentVersion>(File.ReadAllText(pathToJsonData));
		}else {
			cachedData = null;
			Debug.Log("No cached Data");
		}

		yield return null;
		// The server fetch always follows, whether or not a cache was found.
		StartCoroutine(GetJsonFromServer());
	}

	IEnumerator GetJsonFromServer() {	
		string uri = url + jsonFileName;
		Debug.Log("GetJSONFromServer: " + uri);

		WWW www = new WWW(uri);
		yield return www;

        // On an error nothing further is called, so neither the counter nor completeCallback is
        // touched.
        if (www.error == null || www.error == string.Empty) {
			Processjson(www.text);			
		}else {
            Debug.LogError("ERROR: " + www.error);
        }
	}

	void Processjson(string jsonString) {

		data = JsonConvert.DeserializeObject<ContentData>(jsonString);
		client = GetClientData();
        // Without an entry for this app version there is nothing to download.
        ContentVersion versionData = GetContentDataForVersion() ?? new ContentVersion { assets = new List<ContentObject>() };
        DateTime thisDay = System.DateTime.Now;
		// compare date of cachedData with latest/ version data from JSON

		if( cachedData != null ) {
			if( cachedData.versionNumber != null ) {
				Debug.Log("cachedData found");
				// A pass is made when the cache date differs from today's date as yyyy-MM-dd or
				// its version differs from Application.version; even then only new or
				// higher-versioned assets are fetched.
				if( cachedData.versionDate != thisDay.ToString("yyyy-MM-dd") || cachedData.versionNumber != Application.version ) {
					Debug.Log("Data not downloaded");
					
					var assets = new List<ContentObject>(versionData.assets);
					var cachedAssets = new List<ContentObject>(cachedData.assets);
					// One count is held while the downloads start, so the count reaches zero, and
					// completes, also when nothing needs fetching.
					amountOfAssetsStillToLoad++;
					for( int i = 0; i < assets.Count; i++ ) {
						// An asset missing from the cached list counts as new.
						ContentObject cachedAsset = GetCachedObject(cachedAssets ,assets[i] );
						if( cachedAsset != null ) {
							// check if version is new version
							if( cachedAsset.version < assets[i].version ) {
								// asset needs to update
								StartLoadingFile(assets[i]);
								amountOfAssetsStillToLoad++;
							}
						}else {
							// 1st time downloaded, load it in
							StartLoadingFile(assets[i]);
							amountOfAssetsStillToLoad++;
						}
					}
					// Releases the held count. Example: a new png, a cached assetbundle at the
					// same version and an "mp4" asset give 1, then 2 (png), then still 2 (mp4 is
					// taken back and re-added), then 1 here, and 0 when the png finishes.
					LoadedAssetCallback();

				}else {
					// date and version number are equal
					Debug.Log("Data already downloaded");
					// This path never opens a scene, even when openSceneOnComplete is set.
					if( completeCallback != null ) {
						completeCallback();
					}
				}
			}else {
				// A cache file without a versionNumber is treated the same as no cache.
				DownloadAll(versionData); 
			}
		}else {
			DownloadAll(versionData); 
		}
	}

	void DownloadAll(ContentVersion version) {
		// no cached data found, first try or install
		Debug.Log("No cached data found");
		var assets = new List<ContentObject>(version.assets);
		// Held while the downloads start, as in Processjson.
		amountOfAssetsStillToLoad++;
		for( int i = 0; i < assets.Count; i++ ) {
			StartLoadingFile(assets[i]);
			amountOfAssetsStillToLoad++;
		} 
		LoadedAssetCallback();
	}

	void StartLoadingFile(ContentObject asset ) {
		Debug.Log("StartLoadingFile: " + asset.name + " " + asset.folder + " " + asset.type);
		// Types other than assetbundle, jpg, png and json start no download, so the count that
		// the caller adds for them is taken back here.
		switch( asset.type ) {
			case "assetbundle":
				StartCoroutine(GetAssetBundleFromServer(asset.name, asset.folder, asset.version, LoadedAssetCallback));
				break;
			case "jpg": case "png":
				StartCoroutine(GetImageFromServer(asset.name, asset.folder, "." + asset.type, asset.version, LoadedAssetCallback));
				break;
			case "json":
				StartCoroutine(GetJSONFileFromServer(asset.name, asset.folder, asset.version, LoadedAssetCallback));
				break;
			default:
				amountOfAssetsStillToLoad--;
				break;
		}
	}

	/// <summary>
	/// When openSceneOnComplete is set, completeCallback is not invoked.
	/// </summary>
	void LoadedAssetCallback() {
		// remove 1 from the total amount of downloaded assets, when it's 0 it loads the game
		amountOfAssetsStillToLoad -= 1;
		if( amountOfAssetsStillToLoad == 0 ) {
			if( openSceneOnComplete ) {
				SceneManager.LoadScene(sceneToOpenOnComplete);
			} else {
				if(completeCallback != null) 
					completeCallback();
			}
		}
	}

	/// <summary>
	/// Returns the first version whose number equals Application.version exactly, or null when none
	/// does.
	/// </summary>
	ContentVersion GetContentDataForVersion() {
        for( int i = 0; i < client.versions.Count; i++ ) {
			if( client.versions[i].versionNumber == Application.version ) {
				return client.versions[i];
			}
        }
		return null;
	}

	/// <summary>
	/// Returns the first client whose name matches, or null when none does.
	/// </summary>
	ContentClient GetClientData() {
        for( int i = 0; i < data.clients.Count; i++ ) {
			if( data.clients[i].clientName == clientName ) {
				return data.clients[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Matches by name only and returns the first hit; the type and folder are ignored.
	/// </summary>
	ContentObject GetCachedObject(List<ContentObject> cachedAssets, ContentObject asset) {
		for( int i = 0; i < cachedAssets.Count; i++ ) {
			if( cachedAssets[i].name == asset.name ) {
				return cachedAssets[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Searches only the assets loaded from asset bundles, not images saved to disk. The exact-type
	/// check means subclasses of Sprite are not returned, and the method returns null when nothing
	/// matches.
	/// </summary>
	public Sprite GetImage( string imageName ) {
		for( int i = 0; i < assets.Count; i++ ) {
			if( assets[i].name == imageName && assets[i].GetType() == typeof(Sprite) ) {
				return assets[i] as Sprite;
			}
		}
		return null;
	}
}
