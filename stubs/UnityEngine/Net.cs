// Stand-in for Unity's UnityWebRequest (a real HTTP GET, made at once) and SceneManager.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public string url;
        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public AsyncOperation Send() => SendWebRequest();

        /// <summary>
        /// The request runs to completion here, blocking the caller, and the operation returned is
        /// already done, unlike Unity, where it proceeds over later frames.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var client = new HttpClient();
                using var response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
                downloadHandler.text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                result = (int)response.StatusCode >= 400 ? Result.ProtocolError : Result.Success;
                if (result == Result.ProtocolError) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the frame's end every object of the scene is destroyed and the scene of that name built.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
