/* Stands in for Unity's Texture, Texture2D (keeps its pixels, writes real PNG files), TextureFormat, RenderTexture and Sprite. */
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;    // row 0 at the bottom, like Unity

        /// <summary>
        /// Unlike Unity, which keeps the format and builds mipmaps, this stub ignores textureFormat
        /// and mipChain, so EncodeToPNG always writes RGBA.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        /// <summary>
        /// Unity clamps or repeats coordinates outside the texture by its wrap mode; here they
        /// throw or land in another row.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { _pixels[y * width + x] = color; }
        public void Apply() { }

        // Copies from the screen, which is never drawn: the pixels read come out opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
                    _pixels[y * width + x] = Color.black;
        }

        // A real PNG: 8-bit RGBA, top row first, one zlib stream.
        public byte[] EncodeToPNG()
        {
            int stride = width * 4 + 1;
            var raw = new byte[stride * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = _pixels[(height - 1 - y) * width + x];
                    int o = y * stride + 1 + x * 4;
                    raw[o] = Byte(c.r); raw[o + 1] = Byte(c.g); raw[o + 2] = Byte(c.b); raw[o + 3] = Byte(c.a);
                }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(raw);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; header[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
            s.Write(b);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public bool enableRandomWrite;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Unlike Unity, which uses rect and pivot for the sprite's area and origin, this stub
        /// ignores both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
}
