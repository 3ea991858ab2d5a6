// Stand-in for Unity: textures, WWW for local files and UnityWebRequest for real HTTP GETs.
// Images are decoded by StbImageSharp, so a texture takes the image's own width and height.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the size is read and the pixels are dropped, unlike Unity, whose textures keep
        /// them.
        /// </summary>
        internal void Load(byte[] data)
        {
            var image = ImageResult.FromMemory(data);
            width = image.Width;
            height = image.Height;
        }
    }

    public class WWW
    {
        private readonly byte[] bytes;

        public WWW(string url)
        {
            // This reads a plain file path at once, where Unity's WWW takes a URL and loads it in
            // the background.
            bytes = File.ReadAllBytes(url);
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.Load(bytes);
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        private static readonly HttpClient client = new HttpClient();
        private readonly string url;
        internal byte[] data;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(Send());

        private async Task Send()
        {
            try
            {
                using var response = await client.GetAsync(url);
                data = await response.Content.ReadAsByteArrayAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = response.IsSuccessStatusCode ? null : $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }

        /// <summary>
        /// Dispose does nothing here; Unity's frees the request's native buffers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task)
        {
            this.task = task;
        }

        public override bool isDone => task.IsCompleted;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri);
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var texture = new Texture2D(0, 0);
            texture.Load(www.data);
            return texture;
        }
    }
}
