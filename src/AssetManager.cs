/*
 * One shared instance, made on first use, records each bundle whose first scene path it loads;
 * ClearBundles later unloads every recorded bundle together with its loaded objects and empties
 * the list, so the next load starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetManager
{
    private static AssetManager instance;

    private List<AssetBundle> bundles = new List<AssetBundle>();

    public static AssetManager Instance
    {
        get
        {
            if (instance == null)
                instance = new AssetManager();
            return instance;
        }
    }

    public void LoadSceneFromBundle(AssetBundle bundle)
    {
        bundles.Add(bundle);
        SceneManager.LoadScene(bundle.GetAllScenePaths()[0]);
    }

    public void ClearBundles()
    {
        foreach (AssetBundle bundle in bundles)
        {
            bundle.Unload(true);
        }
        bundles.Clear();
    }
}
