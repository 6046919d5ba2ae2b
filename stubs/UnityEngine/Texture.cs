// Stand-in for the Unity engine (UnityEngine): textures — Texture, Texture2D (real pixels, PNG load and save),
// RenderTexture, the texture enums, GL and Graphics. Nothing is rendered on a GPU: a texture is its pixel array
// (bottom row first, as in Unity), Blit and DrawTexture into a render texture copy pixels, and
// Graphics.DrawTexture to the screen is recorded like GUI.DrawTexture. A blank texture is transparent black.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {

	/// <summary>Base of all textures: a size and a pixel array, bottom row first.</summary>
	public class Texture : Object {
		internal int texWidth;
		internal int texHeight;
		internal Color32[] pixels = new Color32[0];

		public virtual int width { get { return texWidth; } }
		public virtual int height { get { return texHeight; } }
		public TextureWrapMode wrapMode { get; set; }

		internal void Allocate (int w, int h, Color32 fill) {
			texWidth = w;
			texHeight = h;
			pixels = new Color32[w * h];
			for (int i = 0; i < pixels.Length; i++)
				pixels [i] = fill;
		}

		/// <summary>Pixel at (x, y) counted from the bottom left, nearest to the texel.</summary>
		internal Color32 PixelAt (int x, int y) {
			return pixels [y * texWidth + x];
		}
	}

	/// <summary>A texture with pixels that the code reads and writes.</summary>
	public sealed class Texture2D : Texture {
		TextureFormat format;
		static Texture2D s_Black;

		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true) {
		}

		public Texture2D (int width, int height, TextureFormat textureFormat, bool mipChain) {
			format = textureFormat;
			Allocate (width, height, new Color32 (0, 0, 0, (byte)(format == TextureFormat.RGB24 ? 255 : 0)));
		}

		/// <summary>A small texture of transparent black pixels.</summary>
		public static Texture2D blackTexture {
			get {
				if ((object)s_Black == null) {
					s_Black = new Texture2D (4, 4);
					s_Black.name = "UnityBlack";
				}
				return s_Black;
			}
		}

		/// <summary>Uploads the pixels to the GPU: the pixel array is already what is drawn, so nothing to do.</summary>
		public void Apply () {
		}

		/// <summary>All pixels, bottom row first, left to right.</summary>
		public Color[] GetPixels () {
			Color[] colors = new Color[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
				colors [i] = pixels [i].ToColor ();
			return colors;
		}

		/// <summary>Sets all pixels, bottom row first; the array must hold at least width*height colours.</summary>
		public void SetPixels (Color[] colors) {
			CheckSize (colors.Length);
			for (int i = 0; i < pixels.Length; i++)
				Store (i, colors [i]);
		}

		/// <summary>Sets all pixels, bottom row first; the array must hold at least width*height colours.</summary>
		public void SetPixels32 (Color32[] colors) {
			CheckSize (colors.Length);
			for (int i = 0; i < pixels.Length; i++)
				Store (i, colors [i]);
		}

		void CheckSize (int length) {
			if (length < pixels.Length)
				throw new ArgumentException ("Texture2D.SetPixels: size of data to be filled was larger than the size of data available in the source array.");
		}

		void Store (int i, Color32 c) {
			if (format == TextureFormat.RGB24)
				c.a = 255;
			pixels [i] = c;
		}

		/// <summary>Copies the source rectangle (bottom left origin) of the active render texture into this
		/// texture at (destX, destY). With no render texture active it reads the screen, where nothing is
		/// rendered: opaque black.</summary>
		public void ReadPixels (Rect source, int destX, int destY) {
			RenderTexture from = RenderTexture.active;
			int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++) {
				for (int x = 0; x < w; x++) {
					int dx = destX + x, dy = destY + y, sx = sx0 + x, sy = sy0 + y;
					if (dx < 0 || dy < 0 || dx >= texWidth || dy >= texHeight)
						continue;
					if ((object)from == null)
						Store (dy * texWidth + dx, new Color32 (0, 0, 0, 255));
					else if (sx >= 0 && sy >= 0 && sx < from.texWidth && sy < from.texHeight)
						Store (dy * texWidth + dx, from.PixelAt (sx, sy));
				}
			}
		}

		/// <summary>Replaces size and pixels with those of a PNG image (8-bit RGB or RGBA, not interlaced).
		/// False, and the texture unchanged, when the data is not such an image.</summary>
		public bool LoadImage (byte[] data) {
			int w, h;
			bool alpha;
			Color32[] decoded = Png.Decode (data, out w, out h, out alpha);
			if (decoded == null)
				return false;
			format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			texWidth = w;
			texHeight = h;
			pixels = decoded;
			return true;
		}

		/// <summary>The pixels as a PNG image (8-bit RGBA).</summary>
		public byte[] EncodeToPNG () {
			return Png.Encode (texWidth, texHeight, pixels);
		}

		/// <summary>PNG reading and writing (zlib through ZLibStream, CRC32 computed here).</summary>
		static class Png {
			static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			static uint[] crcTable;

			internal static Color32[] Decode (byte[] data, out int w, out int h, out bool alpha) {
				w = 0;
				h = 0;
				alpha = false;
				if (data == null || data.Length < 8)
					return null;
				for (int i = 0; i < 8; i++) {
					if (data [i] != Signature [i])
						return null;
				}
				int bitDepth = 0, colorType = -1, interlace = 0;
				MemoryStream idat = new MemoryStream ();
				int pos = 8;
				while (pos + 8 <= data.Length) {
					int len = ReadInt (data, pos);
					string type = System.Text.Encoding.ASCII.GetString (data, pos + 4, 4);
					int start = pos + 8;
					if (len < 0 || start + len > data.Length)
						return null;
					if (type == "IHDR") {
						w = ReadInt (data, start);
						h = ReadInt (data, start + 4);
						bitDepth = data [start + 8];
						colorType = data [start + 9];
						interlace = data [start + 12];
					} else if (type == "IDAT") {
						idat.Write (data, start, len);
					} else if (type == "IEND") {
						break;
					}
					pos = start + len + 4;
				}
				if (bitDepth != 8 || (colorType != 2 && colorType != 6) || interlace != 0 || w <= 0 || h <= 0)
					return null;
				alpha = colorType == 6;
				int bpp = alpha ? 4 : 3;
				int stride = w * bpp;
				byte[] raw = new byte[h * (stride + 1)];
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream (idat, CompressionMode.Decompress)) {
					int read = 0;
					while (read < raw.Length) {
						int n = z.Read (raw, read, raw.Length - read);
						if (n <= 0)
							return null;
						read += n;
					}
				}
				byte[] prev = new byte[stride];
				byte[] cur = new byte[stride];
				Color32[] result = new Color32[w * h];
				for (int row = 0; row < h; row++) {
					int filter = raw [row * (stride + 1)];
					Array.Copy (raw, row * (stride + 1) + 1, cur, 0, stride);
					for (int i = 0; i < stride; i++) {
						int left = i >= bpp ? cur [i - bpp] : 0;
						int up = prev [i];
						int upLeft = i >= bpp ? prev [i - bpp] : 0;
						int add;
						switch (filter) {
							case 0: add = 0; break;
							case 1: add = left; break;
							case 2: add = up; break;
							case 3: add = (left + up) / 2; break;
							case 4: add = Paeth (left, up, upLeft); break;
							default: return null;
						}
						cur [i] = (byte)(cur [i] + add);
					}
					// PNG rows run from the top; texture rows from the bottom.
					int texRow = h - 1 - row;
					for (int x = 0; x < w; x++) {
						int o = x * bpp;
						result [texRow * w + x] = new Color32 (cur [o], cur [o + 1], cur [o + 2], alpha ? cur [o + 3] : (byte)255);
					}
					byte[] t = prev;
					prev = cur;
					cur = t;
				}
				return result;
			}

			static int Paeth (int a, int b, int c) {
				int p = a + b - c;
				int pa = Math.Abs (p - a), pb = Math.Abs (p - b), pc = Math.Abs (p - c);
				if (pa <= pb && pa <= pc)
					return a;
				if (pb <= pc)
					return b;
				return c;
			}

			internal static byte[] Encode (int w, int h, Color32[] pixels) {
				byte[] raw = new byte[h * (w * 4 + 1)];
				int k = 0;
				for (int row = 0; row < h; row++) {
					raw [k++] = 0;
					int texRow = h - 1 - row;
					for (int x = 0; x < w; x++) {
						Color32 c = pixels [texRow * w + x];
						raw [k++] = c.r;
						raw [k++] = c.g;
						raw [k++] = c.b;
						raw [k++] = c.a;
					}
				}
				MemoryStream compressed = new MemoryStream ();
				using (ZLibStream z = new ZLibStream (compressed, CompressionLevel.Optimal, true))
					z.Write (raw, 0, raw.Length);
				byte[] ihdr = new byte[13];
				WriteInt (ihdr, 0, w);
				WriteInt (ihdr, 4, h);
				ihdr [8] = 8;
				ihdr [9] = 6;
				MemoryStream png = new MemoryStream ();
				png.Write (Signature, 0, Signature.Length);
				WriteChunk (png, "IHDR", ihdr);
				WriteChunk (png, "IDAT", compressed.ToArray ());
				WriteChunk (png, "IEND", new byte[0]);
				return png.ToArray ();
			}

			static void WriteChunk (Stream s, string type, byte[] data) {
				byte[] head = new byte[8];
				WriteInt (head, 0, data.Length);
				System.Text.Encoding.ASCII.GetBytes (type, 0, 4, head, 4);
				s.Write (head, 0, 8);
				s.Write (data, 0, data.Length);
				uint crc = 0xFFFFFFFFu;
				crc = Crc (crc, head, 4, 4);
				crc = Crc (crc, data, 0, data.Length);
				byte[] tail = new byte[4];
				WriteInt (tail, 0, (int)(crc ^ 0xFFFFFFFFu));
				s.Write (tail, 0, 4);
			}

			static uint Crc (uint crc, byte[] data, int offset, int count) {
				if (crcTable == null) {
					uint[] table = new uint[256];
					for (uint n = 0; n < 256; n++) {
						uint c = n;
						for (int k = 0; k < 8; k++)
							c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
						table [n] = c;
					}
					crcTable = table;
				}
				for (int i = offset; i < offset + count; i++)
					crc = crcTable [(crc ^ data [i]) & 0xFF] ^ (crc >> 8);
				return crc;
			}

			static int ReadInt (byte[] b, int o) {
				return (b [o] << 24) | (b [o + 1] << 16) | (b [o + 2] << 8) | b [o + 3];
			}

			static void WriteInt (byte[] b, int o, int v) {
				b [o] = (byte)(v >> 24);
				b [o + 1] = (byte)(v >> 16);
				b [o + 2] = (byte)(v >> 8);
				b [o + 3] = (byte)v;
			}
		}
	}

	/// <summary>A texture that is drawn into (Graphics.Blit, Graphics.DrawTexture) and read back (ReadPixels).</summary>
	public sealed class RenderTexture : Texture {
		/// <summary>The render texture that drawing goes to and ReadPixels reads; null for the screen.</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture (int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) {
			Allocate (width, height, new Color32 (0, 0, 0, 0));
		}

		/// <summary>Frees the texture on the graphics card; nothing to free here.</summary>
		public void Release () {
		}
	}

	public enum TextureFormat {
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum TextureWrapMode {
		Clamp = 1
	}

	public enum RenderTextureFormat {
		ARGB32 = 0
	}

	public enum RenderTextureReadWrite {
		Default = 0
	}

	/// <summary>Low-level matrix state: nothing is rendered, so these keep nothing.</summary>
	public sealed class GL {
		public static void PushMatrix () {
		}

		public static void PopMatrix () {
		}

		public static void LoadPixelMatrix (float left, float right, float bottom, float top) {
		}
	}

	/// <summary>Drawing textures into render textures or to the screen.</summary>
	public static class Graphics {
		/// <summary>Copies source into dest, stretched to dest's size (nearest pixel).</summary>
		public static void Blit (Texture source, RenderTexture dest) {
			if ((object)source == null || (object)dest == null || source.texWidth == 0 || source.texHeight == 0)
				return;
			for (int y = 0; y < dest.texHeight; y++) {
				int sy = y * source.texHeight / dest.texHeight;
				for (int x = 0; x < dest.texWidth; x++)
					dest.pixels [y * dest.texWidth + x] = source.PixelAt (x * source.texWidth / dest.texWidth, sy);
			}
		}

		/// <summary>Draws the texture stretched over screenRect (pixel coordinates, top left origin). Into the
		/// active render texture it is blended over the pixels there (nearest pixel, by the texture's alpha; the
		/// material is not modelled); with none active it is recorded as a DrawTexture on the screen.</summary>
		public static void DrawTexture (Rect screenRect, Texture texture, Material mat) {
			if ((object)texture == null)
				return;
			RenderTexture target = RenderTexture.active;
			if ((object)target == null) {
				GUI.RecordOutside ("DrawTexture", screenRect, texture.name);
				return;
			}
			if (texture.texWidth == 0 || texture.texHeight == 0 || screenRect.width <= 0f || screenRect.height <= 0f)
				return;
			for (int ty = 0; ty < target.texHeight; ty++) {
				// Row counted from the top, where screenRect is measured from.
				float top = target.texHeight - 1 - ty + 0.5f;
				float v = (top - screenRect.y) / screenRect.height;
				if (v < 0f || v >= 1f)
					continue;
				int sy = texture.texHeight - 1 - (int)(v * texture.texHeight);
				for (int tx = 0; tx < target.texWidth; tx++) {
					float u = (tx + 0.5f - screenRect.x) / screenRect.width;
					if (u < 0f || u >= 1f)
						continue;
					Color32 s = texture.PixelAt ((int)(u * texture.texWidth), sy);
					int i = ty * target.texWidth + tx;
					Color32 d = target.pixels [i];
					float sa = s.a / 255f;
					target.pixels [i] = new Color32 (
						(byte)Math.Round (s.r * sa + d.r * (1f - sa)),
						(byte)Math.Round (s.g * sa + d.g * (1f - sa)),
						(byte)Math.Round (s.b * sa + d.b * (1f - sa)),
						(byte)Math.Round (s.a + d.a * (1f - sa)));
				}
			}
		}
	}
}
