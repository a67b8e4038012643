// Stand-in for java.io.OutputStream and ByteArrayOutputStream (OUYA plug-in's JNI wrappers of
// the Java classes). Not the real library: written from the game's calls.
using System.IO;

namespace java.io
{
    public abstract class OutputStream
    {
        public abstract void write(byte[] buffer, int offset, int count);

        public virtual void close()
        {
        }
    }

    public class ByteArrayOutputStream : OutputStream
    {
        readonly MemoryStream buffer = new MemoryStream();

        public override void write(byte[] data, int offset, int count)
        {
            buffer.Write(data, offset, count);
        }

        public int size()
        {
            return (int)buffer.Length;
        }

        public byte[] toByteArray()
        {
            return buffer.ToArray();
        }
    }
}
