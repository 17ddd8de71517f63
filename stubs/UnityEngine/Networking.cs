// Stand-in for the Unity engine's UnityEngine.Networking: requests over a real HTTP client.
using StbImageSharp;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests give up after 30 seconds here, while Unity's default timeout of 0 means no
        /// limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError, isHttpError;
        public string error;
        public long responseCode;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public AsyncOperation Send() => new AsyncOperation { task = Fetch() };

        public void Dispose() => downloadHandler = null;

        async Task Fetch()
        {
            try
            {
                using HttpResponseMessage answer = await client.GetAsync(url);
                responseCode = (long)answer.StatusCode;
                isHttpError = !answer.IsSuccessStatusCode;
                error = isHttpError ? "HTTP/1.1 " + responseCode + " " + answer.ReasonPhrase : null;
                downloadHandler.data = await answer.Content.ReadAsByteArrayAsync();
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }

    public class DownloadHandler
    {
        public byte[] data;
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www) => Texture2D.Decode(www.downloadHandler.data, Path.GetFileName(www.url));
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// This stub gives a clip with only a name and no samples, whereas Unity decodes the
        /// downloaded audio.
        /// </summary>
        public static AudioClip GetContent(UnityWebRequest www) => new AudioClip { name = Path.GetFileNameWithoutExtension(www.url) };
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerTexture() };
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip() };
    }
}
