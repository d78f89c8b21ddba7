// Stand-in for the Jce/Wup serialization library: the Jce encoder (head byte = tag << 4 | type, big-endian numbers).
using System;
using System.Buffers.Binary;
using System.Collections;
using System.IO;
using System.Text;

namespace Wup.Jce
{
    public class JceOutputStream
    {
        private readonly MemoryStream _ms = new MemoryStream();

        public byte[] ToByteArray()
        {
            return _ms.ToArray();
        }

        private void WriteHead(byte type, int tag)
        {
            if (tag < 15)
            {
                _ms.WriteByte((byte)((tag << 4) | type));
            }
            else
            {
                _ms.WriteByte((byte)(0xF0 | type));
                _ms.WriteByte((byte)tag);
            }
        }

        private void WriteBig(long v, int size)
        {
            Span<byte> b = stackalloc byte[8];
            BinaryPrimitives.WriteInt64BigEndian(b, v);
            _ms.Write(b.Slice(8 - size));
        }

        public void Write(bool v, int tag)
        {
            Write((byte)(v ? 1 : 0), tag);
        }

        public void Write(byte v, int tag)
        {
            Write((long)(sbyte)v, tag);
        }

        public void Write(short v, int tag)
        {
            Write((long)v, tag);
        }

        public void Write(int v, int tag)
        {
            Write((long)v, tag);
        }

        public void Write(long v, int tag)
        {
            if (v == 0)
            {
                WriteHead(JceType.ZERO, tag);
            }
            else if (v >= sbyte.MinValue && v <= sbyte.MaxValue)
            {
                WriteHead(JceType.BYTE, tag);
                _ms.WriteByte((byte)(sbyte)v);
            }
            else if (v >= short.MinValue && v <= short.MaxValue)
            {
                WriteHead(JceType.SHORT, tag);
                WriteBig(v, 2);
            }
            else if (v >= int.MinValue && v <= int.MaxValue)
            {
                WriteHead(JceType.INT, tag);
                WriteBig(v, 4);
            }
            else
            {
                WriteHead(JceType.LONG, tag);
                WriteBig(v, 8);
            }
        }

        public void Write(float v, int tag)
        {
            WriteHead(JceType.FLOAT, tag);
            WriteBig(BitConverter.SingleToInt32Bits(v), 4);
        }

        public void Write(double v, int tag)
        {
            WriteHead(JceType.DOUBLE, tag);
            WriteBig(BitConverter.DoubleToInt64Bits(v), 8);
        }

        public void Write(string v, int tag)
        {
            byte[] b = Encoding.UTF8.GetBytes(v ?? "");
            if (b.Length <= 255)
            {
                WriteHead(JceType.STRING1, tag);
                _ms.WriteByte((byte)b.Length);
            }
            else
            {
                WriteHead(JceType.STRING4, tag);
                WriteBig(b.Length, 4);
            }
            _ms.Write(b, 0, b.Length);
        }

        /// <summary>Writes a list, map, struct or boxed scalar by its runtime type; null writes nothing.</summary>
        public void Write(object v, int tag)
        {
            switch (v)
            {
                case null: return;
                case bool b: Write(b, tag); return;
                case byte b: Write(b, tag); return;
                case sbyte b: Write((long)b, tag); return;
                case short s: Write(s, tag); return;
                case ushort s: Write((long)s, tag); return;
                case int i: Write(i, tag); return;
                case uint i: Write((long)i, tag); return;
                case long l: Write(l, tag); return;
                case float f: Write(f, tag); return;
                case double d: Write(d, tag); return;
                case string s: Write(s, tag); return;
                case Enum e: Write(Convert.ToInt64(e), tag); return;
                case JceStruct st:
                    WriteHead(JceType.STRUCT_BEGIN, tag);
                    st.WriteTo(this);
                    WriteHead(JceType.STRUCT_END, 0);
                    return;
                case byte[] bytes: WriteBytes(bytes, tag); return;
                case System.Collections.Generic.List<byte> bytes: WriteBytes(bytes.ToArray(), tag); return;
                case IDictionary map:
                    WriteHead(JceType.MAP, tag);
                    Write(map.Count, 0);
                    foreach (DictionaryEntry e in map)
                    {
                        Write(e.Key, 0);
                        Write(e.Value, 1);
                    }
                    return;
                case IList list:
                    WriteHead(JceType.LIST, tag);
                    Write(list.Count, 0);
                    foreach (object item in list)
                    {
                        Write(item, 0);
                    }
                    return;
                default:
                    throw new ArgumentException("Jce: can't write " + v.GetType());
            }
        }

        private void WriteBytes(byte[] bytes, int tag)
        {
            WriteHead(JceType.SIMPLE_LIST, tag);
            WriteHead(JceType.BYTE, 0);
            Write(bytes.Length, 0);
            _ms.Write(bytes, 0, bytes.Length);
        }
    }
}
