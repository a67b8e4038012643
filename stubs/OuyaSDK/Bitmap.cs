// Stand-in for Android.Graphics.Bitmap (OUYA plug-in's JNI wrapper of the Android class). Not
// the real library: written from the game's calls. Holds RGBA pixels, all transparent.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum CompressFormat
        {
            PNG
        }

        readonly int width;
        readonly int height;
        readonly byte[] rgba;

        public Bitmap(int width, int height)
        {
            this.width = width;
            this.height = height;
            rgba = new byte[width * height * 4];
        }

        // Writes the pixels as an 8-bit RGBA PNG (quality is ignored, as for PNG on Android).
        public bool compress(CompressFormat format, int quality, java.io.OutputStream stream)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });

            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
            ihdr[8] = 8;    // bit depth
            ihdr[9] = 6;    // colour type RGBA
            WriteChunk(png, "IHDR", ihdr);

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                int rowBytes = width * 4;
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);     // filter: none
                    z.Write(rgba, y * rowBytes, rowBytes);
                }
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);

            byte[] bytes = png.ToArray();
            stream.write(bytes, 0, bytes.Length);
            return true;
        }

        static void PutInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] header = new byte[8];
            PutInt(header, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, header, 4);
            output.Write(header, 0, 8);
            output.Write(data, 0, data.Length);

            uint crc = Crc32(header, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            byte[] crcBytes = new byte[4];
            PutInt(crcBytes, 0, (int)crc);
            output.Write(crcBytes, 0, 4);
        }

        // CRC-32 (polynomial 0xEDB88320) as PNG chunks use it; running value in, running value out.
        static uint Crc32(byte[] data, int offset, int count, uint crc)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return crc;
        }
    }
}
