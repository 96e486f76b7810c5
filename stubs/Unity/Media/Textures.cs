// Stand-in for Unity's Texture, Texture2D, RenderTexture, TextureFormat, FilterMode, ImageConversion and Graphics: textures that hold real pixels, row 0 at the bottom.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Pixels live in a Color32 array with index y * width + x and row 0 at the bottom. Texture2D
    /// and RenderTexture read and write that array directly, ImageConversion flips rows when
    /// decoding or encoding through StbImageSharp and StbImageWriteSharp, and Graphics.Blit copies
    /// between such arrays.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum FilterMode { Point, Bilinear }

    /// <summary>
    /// Base of all textures: width x height pixels kept as bytes, index y * width + x.
    /// </summary>
    public class Texture : Object
    {
        internal Color32[] data = new Color32[0];
        internal int w, h;

        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Resize(int width, int height)
        {
            w = width;
            h = height;
            data = new Color32[width * height];
        }

        /// <summary>Decodes PNG/JPG bytes into this texture's pixels (flipping rows to bottom-up).</summary>
        internal bool Decode(byte[] bytes)
        {
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (System.Exception)
            {
                return false;
            }
            Resize(img.Width, img.Height);
            for (int y = 0; y < h; y++)
            {
                int row = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++)
                {
                    int i = row + x * 4;
                    data[y * w + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            }
            return true;
        }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        private Color32 Store(Color32 c)
        {
            if (format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }

        /// <summary>Coordinates outside the texture wrap round (Unity's default Repeat wrap mode).</summary>
        public Color GetPixel(int x, int y)
        {
            return data[((y % h) + h) % h * w + ((x % w) + w) % w];
        }

        public Color[] GetPixels()
        {
            var result = new Color[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = data[i];
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])data.Clone();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                data[y * w + x] = Store(color);
            }
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Store(colors[i]);
            }
        }

        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub does nothing, because every
        /// read uses the same array that SetPixel wrote.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Copies the rect of RenderTexture.active (or of the blank black screen when none is
        /// active) to (destX, destY); pixels outside either texture are skipped.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var src = RenderTexture.active;
            int sw = src != null ? src.width : Screen.width;
            int sh = src != null ? src.height : Screen.height;
            int x0 = (int)source.x, y0 = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = x0 + i, sy = y0 + j, dx = destX + i, dy = destY + j;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h)
                    {
                        continue;
                    }
                    data[dy * w + dx] = src != null ? src.data[sy * sw + sx] : new Color32(0, 0, 0, 255);
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            Resize(width, height);
        }

        /// <summary>
        /// Unity frees the render texture's GPU memory here; this stub does nothing and keeps the
        /// pixel array.
        /// </summary>
        public void Release()
        {
        }
    }

    /// <summary>
    /// PNG/JPG decoding (StbImageSharp) and PNG encoding (StbImageWriteSharp).
    /// </summary>
    public static class ImageConversion
    {
        /// <summary>Resizes the texture to the decoded image; false when the bytes are no image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, so the pixels stay readable; in Unity, true drops the
            // CPU copy of the pixels after upload.
            return tex.Decode(data);
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var bytes = new byte[tex.w * tex.h * 4];
            for (int y = 0; y < tex.h; y++)
            {
                for (int x = 0; x < tex.w; x++)
                {
                    var c = tex.data[y * tex.w + x];
                    int i = ((tex.h - 1 - y) * tex.w + x) * 4;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                    bytes[i + 3] = c.a;
                }
            }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(bytes, tex.w, tex.h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public class Graphics
    {
        /// <summary>Copies source into dest, scaled to dest's size (nearest pixel); the material is not applied.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.h; y++)
            {
                for (int x = 0; x < dest.w; x++)
                {
                    dest.data[y * dest.w + x] = source.w == 0 || source.h == 0 ? default(Color32)
                        : source.data[(y * source.h / dest.h) * source.w + x * source.w / dest.w];
                }
            }
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Blit(source, dest);
        }
    }
}
