// Replaces the AssetBundles manager: text assets are read from <folder>/<bundle>/<name>.json; the art
// (textures, materials, prefabs) is missing here, so each is a blank placeholder named as asked. A
// load is done from the next frame on, as the engine's are.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        /// <summary>
        /// The manifest counts as loaded at once; in the AssetBundles manager it is done only after
        /// the manifest bundle has downloaded.
        /// </summary>
        public override bool IsDone() { return true; }
    }

    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        readonly AsyncOperation _operation;
        internal AssetBundleLoadLevelOperation(AsyncOperation operation) { _operation = operation; }
        public override bool IsDone() { return _operation.isDone; }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly UnityEngine.Object _asset;
        readonly int _frame = Engine.frame;
        internal AssetBundleLoadAssetOperation(UnityEngine.Object asset) { _asset = asset; }
        public override bool IsDone() { return Engine.frame > _frame; }
        public T GetAsset<T>() where T : UnityEngine.Object { return _asset as T; }
    }

    public static class AssetBundleManager
    {
        static string _folder;

        public static void SetSourceAssetBundleURL(string url) { _folder = url; }

        public static AssetBundleLoadManifestOperation Initialize() { return new AssetBundleLoadManifestOperation(); }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return new AssetBundleLoadAssetOperation(Load(assetBundleName, assetName, type));
        }

        static UnityEngine.Object Load(string bundle, string name, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(_folder ?? Application.streamingAssetsPath, bundle, name + ".json");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
            }
            if (type == typeof(Material)) return new Material { name = name };
            if (type == typeof(GameObject))
                return Engine.Asset(() =>
                {
                    var go = new GameObject(name, typeof(RectTransform));
                    ((RectTransform)go.transform).sizeDelta = new Vector2(100, 100);
                    return go;
                });
            return new Texture2D(2, 2) { name = name };
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            // The bundle name is ignored and the scene is loaded by name alone.
            return new AssetBundleLoadLevelOperation(SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single));
        }
    }
}
