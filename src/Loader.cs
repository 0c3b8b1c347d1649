using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using System.Linq;

public class Loader : MonoBehaviour
{
    [SerializeField]
    private ProgressController progressController;

    public CanvasGroup MainMenuGroup, DownloadGroup;


    public const String AppVersion = "V2";
    private const String OS = "Android";
    private const String AssetPath = "/" + AppVersion + "/" + OS + "/";

    public uint AssetsVersion = 0;

    //Levels order for investaiments
    private List<string> investments = new List<string> {"empty",
        AssetPath + "fotoplastykon/fotoplastykon",
        AssetPath + "studiomorena/studiomorena",
        AssetPath + "neptun/neptun",
        AssetPath + "wilania/wilania",
        AssetPath + "senatorska/senatorska",};

    private const string server = "bundles.example/~app";
    //Loaded assetBundle, useful to check memory leaks
    private AssetBundle currentSceneBundle;

    //Parent for all object created on loader scene
    private Transform loaderParent;
    //Helper var
    private bool isDownload = false;

    void Start()
    {
        //force portrait version
        Screen.orientation = ScreenOrientation.Portrait;

        // The editor clears the cache on every start, so bundles always download fresh there.
        if (Application.isEditor)
        {
            CleanCache();
        }
    }

    void Update()
    {
    }

    private void UnloadOldBundles()
    {
        IEnumerable<AssetBundle> bundles = AssetBundle.GetAllLoadedAssetBundles();
        if (bundles == null)
            return;
        foreach (AssetBundle b in bundles)
        {
            Debug.Log("Unloading Bundles: " + b.name);
            //We have to make sure everything is loaded or we will corrupt game
            b.Unload(true);
        }
    }

    public void LoadLevelUI(int level)
    {
        MainMenuGroup.alpha = 0f;
        MainMenuGroup.interactable = false;

        DownloadGroup.alpha = 1f;
        DownloadGroup.interactable = true;

        // A level outside the list throws before any download starts, leaving the download group
        // visible.
        LoadAssetBundle(investments[level]);
        Debug.Log("Starting level is " + level);
    }

    public void LoadAssetBundle( String url)
    {
        //Switch UI to progress and change orientation
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        //We can unload Bundle because user alaredy selected another one.
        AssetManager.Instance.ClearBundles();
        // StartCoroutine runs AssetLoad up to its first yield, which may already have started the
        // progress coroutine, so this reset can follow its first update.
        StartCoroutine(AssetLoad(url));
        progressController.ResetProgress();
    }

    IEnumerator AssetLoad(string url)
    {
        url = server + url;
        while (!Caching.ready)
            yield return null;

        // Start a download of the given URL
        //This downloads assetBundle from webserver and since we use unique URL (with AppVersion) caches it. 
        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url, AssetsVersion, 0);
        //Start Progress Coroutine
        Debug.Log("Trying the bundle download " + url);
        isDownload = true;
        StartCoroutine(progress(request));
        // Wait for download to complete
        yield return request.SendWebRequest();
        // Clearing the flag ends the progress coroutine's loop.
        isDownload = false;
        //Check down actual state
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("Error: Downloading");
            Screen.orientation = ScreenOrientation.Portrait;
            MainMenuGroup.alpha = 1f;
            MainMenuGroup.interactable = true;
            DownloadGroup.alpha = 0f;
            DownloadGroup.interactable = false;
        }
        else
        {
            Debug.Log("Bundle downloaded size: " + request.downloadedBytes);
            // Retrieve the downloaded AssetBundle
            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
            if (bundle != null)
            {
                //JUST A TEST BUFFOR
                yield return new WaitForSeconds(0.2f);
                AssetManager.Instance.LoadSceneFromBundle(bundle);
                currentSceneBundle = bundle;
            }
            else
            {
                Debug.Log("Bundle error on scene load");
            }
        }
        request.Dispose();
        yield return null;
    }

    IEnumerator progress(UnityWebRequest req)
    {
        while (isDownload)
        {
            // downloadProgress runs from 0 to 1, and the int cast truncates, so 0.999 shows as 99.
            float progress = req.downloadProgress * 100;
            Debug.Log("Downloading : " + progress + "%");
           progressController.UpdateDownloadProgress((int) progress);
            yield return new WaitForEndOfFrame();
        }
    }

    private void CleanCache()
    {
        // ClearCache returns false while any cached bundle is in use.
        if (Caching.ClearCache())
        {
            Debug.Log("Successfully cleaned the cache.");
        }
        else
        {
            Debug.Log("Cache is being used.");
        }
    }
}
