// Stand-in for Unity's assets: textures, sprites, audio clips, fonts, materials and shaders are blank
// placeholders that keep their names and sizes; a Texture2D keeps its pixels and encodes and decodes them
// as PNG; TextAsset holds a data file's text.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, PVRTC_RGB4 = 32, ETC_RGB4 = 34 }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mipmap arguments are ignored and pixels are kept as float Colors, whereas
        /// Unity stores the texture in the format given.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; return true; }
        public Color GetPixel(int x, int y) { return m_pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color c) { m_pixels[Index(x, y)] = c; }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
        int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
        /// <summary>Reads the screen into the texture: nothing is drawn, so the screen is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) m_pixels[(destY + y) * width + destX + x] = Color.black;
        }
        /// <summary>
        /// Apply does nothing here, whereas Unity uploads the changed pixels to the GPU; pixels set
        /// here can be read or encoded at once without it.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        static readonly byte[] s_pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_crcTable;

        /// <summary>A PNG of the pixels: 8-bit RGBA, rows from the top (Unity's y counts from the bottom).</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (1 + width * 4)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = m_pixels[y * width + x];
                    raw[i++] = ToByte(c.r);
                    raw[i++] = ToByte(c.g);
                    raw[i++] = ToByte(c.b);
                    raw[i++] = ToByte(c.a);
                }
            }
            MemoryStream idat = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(s_pngSignature, 0, s_pngSignature.Length);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", idat.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Takes a PNG's size, and its pixels when it is 8-bit RGB or RGBA and not interlaced (as EncodeToPNG
        /// writes); data that is no PNG leaves the texture as it was and answers false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is read here, so JPG data answers false, whereas Unity's LoadImage decodes
            // JPG as well.
            if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(s_pngSignature))
            {
                return false;
            }
            int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
            MemoryStream idat = new MemoryStream();
            for (int pos = 8; pos + 12 <= data.Length;)
            {
                int length = ReadInt(data, pos);
                string kind = Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (length < 0 || body + length + 4 > data.Length || kind == "IEND")
                {
                    break;
                }
                if (kind == "IHDR" && length >= 13)
                {
                    w = ReadInt(data, body);
                    h = ReadInt(data, body + 4);
                    depth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (kind == "IDAT")
                {
                    idat.Write(data, body, length);
                }
                pos = body + length + 4;
            }
            if (w <= 0 || h <= 0)
            {
                return false;
            }
            Resize(w, h);
            int channels = colorType == 6 ? 4 : colorType == 2 ? 3 : 0;
            // A PNG of another kind (palette, greyscale, 16-bit or interlaced) keeps the new size
            // with every pixel (0,0,0,0) and answers true, whereas Unity decodes its pixels.
            if (depth != 8 || channels == 0 || interlace != 0)
            {
                return true;
            }
            int stride = w * channels;
            byte[] raw = Inflate(idat.ToArray());
            byte[] previous = new byte[stride];
            byte[] row = new byte[stride];
            for (int r = 0; r < h && (r + 1) * (stride + 1) <= raw.Length; r++)
            {
                int start = r * (stride + 1);
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? row[i - channels] : 0;
                    int up = previous[i];
                    int upLeft = i >= channels ? previous[i - channels] : 0;
                    int value = raw[start + 1 + i];
                    switch (raw[start])
                    {
                        case 1: value += left; break;
                        case 2: value += up; break;
                        case 3: value += (left + up) / 2; break;
                        case 4: value += Paeth(left, up, upLeft); break;
                    }
                    row[i] = (byte)value;
                }
                for (int x = 0; x < w; x++)
                {
                    int p = x * channels;
                    m_pixels[(h - 1 - r) * w + x] = new Color(row[p] / 255f, row[p + 1] / 255f, row[p + 2] / 255f, channels == 4 ? row[p + 3] / 255f : 1f);
                }
                byte[] swap = previous;
                previous = row;
                row = swap;
            }
            return true;
        }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        static int Paeth(int left, int up, int upLeft)
        {
            int p = left + up - upLeft;
            int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
            return pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft;
        }

        static byte[] Inflate(byte[] compressed)
        {
            try
            {
                using (ZLibStream zlib = new ZLibStream(new MemoryStream(compressed), CompressionMode.Decompress))
                {
                    MemoryStream result = new MemoryStream();
                    zlib.CopyTo(result);
                    return result.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                return new byte[0];
            }
        }

        static void WriteChunk(Stream png, string kind, byte[] body)
        {
            byte[] chunk = new byte[12 + body.Length];
            WriteInt(chunk, 0, body.Length);
            Encoding.ASCII.GetBytes(kind, 0, 4, chunk, 4);
            Array.Copy(body, 0, chunk, 8, body.Length);
            WriteInt(chunk, 8 + body.Length, (int)Crc32(chunk, 4, 4 + body.Length));
            png.Write(chunk, 0, chunk.Length);
        }

        static uint Crc32(byte[] bytes, int start, int count)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++)
            {
                crc = s_crcTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteInt(byte[] bytes, int at, int value)
        {
            bytes[at] = (byte)(value >> 24);
            bytes[at + 1] = (byte)(value >> 16);
            bytes[at + 2] = (byte)(value >> 8);
            bytes[at + 3] = (byte)value;
        }

        static int ReadInt(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>The sprite's extent in world units around its pivot (the pivot given as a fraction of the rect).</summary>
        public Bounds bounds
        {
            get
            {
                float ppu = pixelsPerUnit != 0f ? pixelsPerUnit : 100f;
                Vector3 size = new Vector3(rect.width / ppu, rect.height / ppu, 0.2f);
                Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Settable and one second by default here, whereas Unity's length is read-only and follows
        /// the clip's samples.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public class Font : Object { }

    /// <summary>A data asset of the game's own class, read from its serialized form.</summary>
    public class ScriptableObject : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity answers null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        /// <summary>
        /// Only "_Color" and, below, "_MainTex" are kept, so other names set nothing; GetColor
        /// ignores its name and returns the main color, whereas Unity keeps and returns each named
        /// property.
        /// </summary>
        public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; }
        public Color GetColor(string propertyName) { return color; }
        public void SetTexture(string propertyName, Texture t) { if (propertyName == "_MainTex") mainTexture = t; }
        readonly System.Collections.Generic.Dictionary<string, float> m_floats = new System.Collections.Generic.Dictionary<string, float>();
        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Visible here means enabled and active, whereas Unity counts a renderer visible only when
        /// some camera sees it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        /// <summary>
        /// Returns the shared material itself, creating a blank one if there is none, whereas Unity
        /// hands out a copy of the shared material on first use.
        /// </summary>
        public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
}
