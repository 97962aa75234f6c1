/* Stands in for Unity's WWW: reads a file:// URL or a local path at once; bytes are empty when there is no file. */
using System.IO;

namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        public byte[] bytes { get; }

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public void Dispose() { }
    }
}
