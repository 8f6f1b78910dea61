// Stand-in for Unity's textures and its WWW download: file:// and http(s):// URLs are read in
// the background; a texture is made from PNG bytes (its size read from the PNG header).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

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
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Task.Run(() => Read(url));
        }

        static async Task<byte[]> Read(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            return await http.GetByteArrayAsync(uri);
        }

        public bool isDone { get { return download.IsCompleted; } }

        public string error
        {
            get { return download.IsFaulted ? download.Exception.GetBaseException().Message : null; }
        }

        public byte[] bytes
        {
            get { return download.IsCompletedSuccessfully ? download.Result : null; }
        }

        /// <summary>A texture of the PNG's size; not a PNG gives Unity's 8x8 placeholder.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b == null) return null;
                bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                if (!png) return new Texture2D(8, 8);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }

        public void Dispose()
        {
        }
    }
}
