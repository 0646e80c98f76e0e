// Replacement for TriLib's model loader (TriLibCore): downloads an .obj model with a
// UnityWebRequest and reads it with the engine stand-in's .obj reader, the one Resources uses.
// Only what the scripts call.
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace TriLibCore
{
    public class AssetLoaderOptions { }

    public static class AssetLoader
    {
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false) => new AssetLoaderOptions();
    }

    public class AssetLoaderContext
    {
        public GameObject RootGameObject;
        public string Filename;
    }

    public interface IContextualizedError { }

    class ContextualizedError : Exception, IContextualizedError
    {
        public ContextualizedError(string message) : base(message) { }
    }

    public static class AssetDownloader
    {
        public enum HttpRequestMethod { Get }

        /// <summary>
        /// The method, data and timeout are ignored, so every request is a plain GET, unlike
        /// TriLib, which builds the request from them.
        /// </summary>
        public static UnityWebRequest CreateWebRequest(string uri, HttpRequestMethod httpRequestMethod = HttpRequestMethod.Get, string data = null, int timeout = 2000) =>
            UnityWebRequest.Get(uri);

        // Loads at once and returns nothing to wait for.
        public static Coroutine LoadModelFromUri(UnityWebRequest unityWebRequest, Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad,
            Action<AssetLoaderContext, float> onProgress, Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null,
            AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, string fileExtension = null)
        {
            unityWebRequest.SendWebRequest();
            if (unityWebRequest.result != UnityWebRequest.Result.Success)
            {
                onError?.Invoke(new ContextualizedError(unityWebRequest.error));
                return null;
            }
            var path = new Uri(unityWebRequest.url).AbsolutePath;
            var context = new AssetLoaderContext { Filename = path };
            // The text is always read as .obj; fileExtension, the options, the wrapper and the
            // custom data are ignored.
            try { context.RootGameObject = Engine.ReadObj(path.Substring(path.LastIndexOf('/') + 1), unityWebRequest.downloadHandler.text); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                onError?.Invoke(new ContextualizedError(e.Message));
                return null;
            }
            onLoad(context);
            onProgress(context, 1);
            onMaterialsLoad(context);
            return null;
        }
    }
}
