// Stand-in for Unity's Texture2D (UnityEngine): its size, read from PNG and JPEG data, and PNG output of blank pixels (no pixels are kept).
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size of the PNG or JPEG image in data; false, and the size kept, when data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!PngSize(data, out w, out h) && !JpegSize(data, out w, out h)) { return false; }
            width = w;
            height = h;
            return true;
        }

        /// <summary>The pixels would come from RenderTexture.active; the renderer is not rebuilt, so nothing is read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>Would upload the pixels to the GPU.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG() { return Png(width, height); }

        static int BigEndian(byte[] b, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) { value = (value << 8) | b[at + i]; }
            return value;
        }

        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // The signature, then the IHDR chunk: length, "IHDR", width, height.
        static bool PngSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 24) { return false; }
            for (int i = 0; i < 8; i++) { if (data[i] != PngSignature[i]) { return false; } }
            if (Encoding.ASCII.GetString(data, 12, 4) != "IHDR") { return false; }
            w = BigEndian(data, 16, 4);
            h = BigEndian(data, 20, 4);
            return w > 0 && h > 0;
        }

        // SOI, then segments (FF, marker, 2-byte length) up to a start-of-frame: precision, height, width.
        static bool JpegSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) { return false; }
            int at = 2;
            while (at + 9 <= data.Length && data[at] == 0xFF)
            {
                int marker = data[at + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = BigEndian(data, at + 5, 2);
                    w = BigEndian(data, at + 7, 2);
                    return w > 0 && h > 0;
                }
                at += 2 + BigEndian(data, at + 2, 2);
            }
            return false;
        }

        /// <summary>A valid RGBA PNG of that size with every pixel transparent black.</summary>
        internal static byte[] Png(int width, int height)
        {
            var raw = new byte[(width * 4 + 1) * height];
            var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal)) { z.Write(raw, 0, raw.Length); }
            var png = new MemoryStream();
            png.Write(PngSignature, 0, 8);
            var header = new byte[13];
            PutBigEndian(header, 0, width);
            PutBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutBigEndian(byte[] b, int at, int value)
        {
            for (int i = 0; i < 4; i++) { b[at + i] = (byte)(value >> (24 - 8 * i)); }
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            var bytes = new byte[body.Length + 12];
            PutBigEndian(bytes, 0, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
            body.CopyTo(bytes, 8);
            PutBigEndian(bytes, bytes.Length - 4, (int)Crc(bytes, 4, body.Length + 4));
            png.Write(bytes, 0, bytes.Length);
        }

        // CRC-32 (polynomial 0xEDB88320) over the chunk's type and body.
        static uint Crc(byte[] b, int at, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = at; i < at + count; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
            }
            return ~crc;
        }
    }
}
