// Stand-in for UnityEngine.Sprite and Texture2D. A texture knows its size; LoadImage reads it from
// PNG or JPEG data and keeps the bytes, decoding no pixels. EncodeToPNG hands back PNG bytes it was
// loaded from, or writes a blank (transparent) PNG of its size.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped here, while Unity's sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public sealed class Texture2D : Texture
    {
        byte[] data;

        Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] bytes)
        {
            int w = 0, h = 0;
            if (IsPng(bytes) && bytes.Length >= 24)
            {
                w = BigEndian(bytes, 16, 4);
                h = BigEndian(bytes, 20, 4);
            }
            else if (bytes != null && bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 9 < bytes.Length && bytes[i] == 0xFF; i += 2 + BigEndian(bytes, i + 2, 2))
                {
                    byte m = bytes[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = BigEndian(bytes, i + 5, 2);
                        w = BigEndian(bytes, i + 7, 2);
                        break;
                    }
                }
            }
            if (w <= 0 || h <= 0)
            {
                return false;
            }
            width = w;
            height = h;
            data = bytes;
            return true;
        }

        /// <summary>
        /// Does nothing here; in Unity it uploads changed pixels to the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            if (IsPng(data))
            {
                // Hands back the very array given to LoadImage, where Unity encodes the pixels
                // into a new array, so writing to the result changes the bytes this texture keeps.
                return data;
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                z.Write(new byte[(width * 4 + 1) * height], 0, (width * 4 + 1) * height);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static bool IsPng(byte[] b)
        {
            return b != null && b.Length > 8 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
        }

        static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
            {
                v = (v << 8) | b[at + i];
            }
            return v;
        }

        static void Put(byte[] b, int at, int v)
        {
            for (int i = 0; i < 4; i++)
            {
                b[at + i] = (byte)(v >> (24 - 8 * i));
            }
        }

        static void Chunk(MemoryStream png, string type, byte[] body)
        {
            byte[] chunk = new byte[body.Length + 12];
            Put(chunk, 0, body.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            body.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            Put(chunk, chunk.Length - 4, (int)~crc);
            png.Write(chunk, 0, chunk.Length);
        }
    }
}
