// Stand-in for Unity's WWW and textures: a WWW loads a local path or file:// url (no network here),
// a texture keeps its PNG bytes and size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D(byte[] png) : this(ReadInt(png, 16), ReadInt(png, 20))
        {
            this.png = png;
        }

        /// <summary>The texture as a PNG: the loaded one, else a blank RGBA image of its size.</summary>
        public byte[] EncodeToPNG()
        {
            // Gives back the loaded file's bytes unchanged, or a blank image; Unity's EncodeToPNG
            // encodes the texture's current pixels.
            return png ?? (png = BlankPng(width, height));
        }

        static int ReadInt(byte[] bytes, int offset)
        {
            return bytes.Length < offset + 4 ? 0 : bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
        }

        static byte[] BlankPng(int width, int height)
        {
            var header = new MemoryStream();
            foreach (var value in new[] { width, height })
                header.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
            header.Write(new byte[] { 8, 6, 0, 0, 0 });

            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int row = 0; row < height; row++)
                    zlib.Write(new byte[1 + width * 4]);

            var file = new MemoryStream();
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(file, "IHDR", header.ToArray());
            WriteChunk(file, "IDAT", pixels.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            crc ^= 0xffffffff;
            stream.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            stream.Write(body);
            stream.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
    }

    public class WWW : IDisposable
    {
        byte[] bytes;

        public WWW(string url)
        {
            this.url = url;
            var path = url != null && url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (path != null && !path.Contains("://") && File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = "Cannot connect to destination host: " + url;
            // isDone is already true when the constructor returns; in Unity a WWW finishes later,
            // and isDone turns true only then.
            isDone = true;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }

        public Texture2D texture
        {
            get { return bytes == null ? null : new Texture2D(bytes); }
        }

        /// <summary>Releases the loaded bytes.</summary>
        public void Dispose()
        {
            bytes = null;
        }
    }
}
