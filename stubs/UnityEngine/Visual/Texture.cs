// Stand-in for Unity's textures (Texture, Texture2D, RenderTexture, Sprite), Graphics.Blit and
// ScreenCapture. Nothing is rendered: a render texture holds no picture, so reading it gives clear
// pixels; a Texture2D keeps its pixels and encodes them as a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's TextureFormat (only the format the game names).</summary>
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    /// <summary>Stand-in for Unity's RenderTextureFormat (only the format the game names).</summary>
    public enum RenderTextureFormat
    {
        ARGBHalf = 2
    }

    /// <summary>Stand-in for Unity's Texture: a size.</summary>
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    /// <summary>Stand-in for Unity's Texture2D: a block of RGBA pixels.</summary>
    public class Texture2D : Texture
    {
        private static Texture2D s_White;

        private Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
            m_Pixels = new Color32[width * height];
        }

        /// <summary>Pixels are kept as RGBA whatever the format; there are no mipmaps.</summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height)
        {
        }

        /// <summary>A shared 4x4 white texture.</summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null)
                {
                    s_White = new Texture2D(4, 4);
                    Array.Fill(s_White.m_Pixels, new Color32(255, 255, 255, 255));
                }
                return s_White;
            }
        }

        /// <summary>Copies a rect of RenderTexture.active to (destX, destY); nothing is rendered, so the copied pixels are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x;
                    int py = destY + y;
                    if (px >= 0 && py >= 0 && px < width && py < height)
                    {
                        m_Pixels[py * width + px] = new Color32(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>Uploads to the GPU in Unity; nothing to do here.</summary>
        public void Apply()
        {
        }

        /// <summary>The pixels as a PNG file (8-bit RGBA, rows from the top as PNG stores them).</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int o = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Pixels[y * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }
            MemoryStream zipped = new MemoryStream();
            using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Fastest, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", zipped.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Stand-in only: a texture decoded from image bytes (PNG size read from its header; anything else 8x8, as Unity's error image).</summary>
        internal static Texture2D FromImageBytes(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                return new Texture2D(ReadBigEndian(data, 16), ReadBigEndian(data, 20));
            }
            return new Texture2D(8, 8);
        }

        private static int ReadBigEndian(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];

        private static void WriteBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[data.Length + 12];
            WriteBigEndian(b, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            Array.Copy(data, 0, b, 8, data.Length);
            WriteBigEndian(b, data.Length + 8, Crc32.Compute(b, 4, data.Length + 4));
            s.Write(b, 0, b.Length);
        }
    }

    /// <summary>Stand-in for Unity's RenderTexture: a target nothing is ever drawn into.</summary>
    public class RenderTexture : Texture
    {
        /// <summary>Only the size matters here (no depth buffer or pixel format is kept).</summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            base.width = width;
            base.height = height;
        }

        /// <summary>The texture ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (active == temp)
            {
                active = null;
            }
        }
    }

    /// <summary>Stand-in for Unity's Graphics: blits draw nothing.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    /// <summary>Stand-in for Unity's Sprite: its texture (the rect and pivot are not kept; nothing is drawn).</summary>
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    /// <summary>Stand-in for Unity's ScreenCapture: writes a PNG of the (empty) screen.</summary>
    public static class ScreenCapture
    {
        /// <summary>Writes the screen, superSize times larger, to filename (relative paths under persistentDataPath).</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(1, superSize);
            string path = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, new Texture2D(Screen.width * scale, Screen.height * scale).EncodeToPNG());
        }
    }

    /// <summary>Stand-in only: the CRC-32 PNG chunks use (and Animator.StringToHash).</summary>
    internal static class Crc32
    {
        private static readonly uint[] s_Table = BuildTable();

        private static uint[] BuildTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                t[n] = c;
            }
            return t;
        }

        internal static uint Compute(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                c = s_Table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            }
            return c ^ 0xFFFFFFFFu;
        }
    }
}
