// Stand-in for Unity's scene management and asset bundles. A scene has no file here: loading one
// destroys the objects of the scene before, as a single-mode load does, and raises sceneLoaded, through
// which the host builds the new scene's objects. A stand-in asset bundle is a text file that names
// one scene path a line; the stand-in keeps no cache.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            Player.UnloadScene();
            activeScene = new Scene { name = Path.GetFileNameWithoutExtension(sceneName) };
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly string[] scenePaths;

        internal AssetBundle(string name, string[] scenePaths)
        {
            this.name = name;
            this.scenePaths = scenePaths;
            loaded.Add(this);
        }

        public string[] GetAllScenePaths() => scenePaths.ToArray();

        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToArray();
    }

    public static class Caching
    {
        public static bool ready => true;

        public static bool ClearCache() => !AssetBundle.GetAllLoadedAssetBundles().Any();
    }
}
