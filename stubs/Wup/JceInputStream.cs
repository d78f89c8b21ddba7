// Stand-in for the Jce/Wup serialization library: the Jce decoder. A missing optional tag gives back the value passed.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Wup.Jce
{
    public class JceInputStream
    {
        private readonly byte[] _buf;
        private int _pos;

        public JceInputStream(byte[] bs)
        {
            _buf = bs ?? new byte[0];
        }

        private (int tag, byte type, int len) PeekHead()
        {
            if (_pos >= _buf.Length)
                throw new JceDecodeException("Jce: end of buffer");
            byte b = _buf[_pos];
            int tag = b >> 4;
            byte type = (byte)(b & 0x0F);
            if (tag == 15)
            {
                if (_pos + 1 >= _buf.Length)
                    throw new JceDecodeException("Jce: end of buffer");
                return (_buf[_pos + 1], type, 2);
            }
            return (tag, type, 1);
        }

        private (int tag, byte type) ReadHead()
        {
            var h = PeekHead();
            _pos += h.len;
            return (h.tag, h.type);
        }

        private ReadOnlySpan<byte> Take(int n)
        {
            if (n < 0 || _pos + n > _buf.Length)
                throw new JceDecodeException("Jce: end of buffer");
            var s = new ReadOnlySpan<byte>(_buf, _pos, n);
            _pos += n;
            return s;
        }

        /// <summary>Moves to the field of this tag in the current struct; false when it is absent.</summary>
        private bool SkipToTag(int tag, out byte type)
        {
            type = 0;
            while (_pos < _buf.Length)
            {
                var h = PeekHead();
                if (h.type == JceType.STRUCT_END || h.tag > tag)
                    return false;
                _pos += h.len;
                type = h.type;
                if (h.tag == tag)
                    return true;
                SkipField(h.type);
            }
            return false;
        }

        private bool Find(int tag, bool isRequire, out byte type)
        {
            if (SkipToTag(tag, out type))
                return true;
            if (isRequire)
                throw new JceDecodeException("Jce: require field not exist, tag " + tag);
            return false;
        }

        private void SkipField(byte type)
        {
            switch (type)
            {
                case JceType.BYTE: Take(1); break;
                case JceType.SHORT: Take(2); break;
                case JceType.INT: case JceType.FLOAT: Take(4); break;
                case JceType.LONG: case JceType.DOUBLE: Take(8); break;
                case JceType.STRING1: Take(Take(1)[0]); break;
                case JceType.STRING4: Take(BinaryPrimitives.ReadInt32BigEndian(Take(4))); break;
                case JceType.MAP:
                    {
                        int n = ReadSize();
                        for (int i = 0; i < n * 2; i++)
                            SkipField(ReadHead().type);
                        break;
                    }
                case JceType.LIST:
                    {
                        int n = ReadSize();
                        for (int i = 0; i < n; i++)
                            SkipField(ReadHead().type);
                        break;
                    }
                case JceType.STRUCT_BEGIN: SkipToStructEnd(); break;
                case JceType.STRUCT_END: case JceType.ZERO: break;
                case JceType.SIMPLE_LIST:
                    ReadHead();
                    Take(ReadSize());
                    break;
                default: throw new JceDecodeException("Jce: bad type " + type);
            }
        }

        private void SkipToStructEnd()
        {
            while (true)
            {
                var h = ReadHead();
                if (h.type == JceType.STRUCT_END)
                    return;
                SkipField(h.type);
            }
        }

        private int ReadSize()
        {
            if (!SkipToTag(0, out byte type))
                throw new JceDecodeException("Jce: size missing");
            int n = (int)ReadInteger(type);
            if (n < 0)
                throw new JceDecodeException("Jce: negative size");
            return n;
        }

        /// <summary>
        /// Every integer read goes through here, so any integer wire type is accepted and the
        /// caller casts it down. For example, a LONG field holding 0x100000005 read as int gives 5.
        /// The Jce library instead throws a type mismatch when the wire type is wider than the one
        /// asked for, such as a LONG read as int or an INT read as short.
        /// </summary>
        private long ReadInteger(byte type)
        {
            switch (type)
            {
                case JceType.ZERO: return 0;
                case JceType.BYTE: return (sbyte)Take(1)[0];
                case JceType.SHORT: return BinaryPrimitives.ReadInt16BigEndian(Take(2));
                case JceType.INT: return BinaryPrimitives.ReadInt32BigEndian(Take(4));
                case JceType.LONG: return BinaryPrimitives.ReadInt64BigEndian(Take(8));
                default: throw new JceDecodeException("Jce: type mismatch, integer expected, got " + type);
            }
        }

        private double ReadReal(byte type)
        {
            switch (type)
            {
                case JceType.ZERO: return 0;
                case JceType.FLOAT: return BitConverter.Int32BitsToSingle(BinaryPrimitives.ReadInt32BigEndian(Take(4)));
                case JceType.DOUBLE: return BitConverter.Int64BitsToDouble(BinaryPrimitives.ReadInt64BigEndian(Take(8)));
                default: throw new JceDecodeException("Jce: type mismatch, real expected, got " + type);
            }
        }

        public bool Read(bool b, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? ReadInteger(type) != 0 : b;
        }

        public byte Read(byte b, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? (byte)ReadInteger(type) : b;
        }

        public short Read(short n, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? (short)ReadInteger(type) : n;
        }

        public int Read(int n, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? (int)ReadInteger(type) : n;
        }

        public long Read(long n, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? ReadInteger(type) : n;
        }

        public float Read(float n, int tag, bool isRequire)
        {
            // A DOUBLE field is accepted here and narrowed to float, while the Jce library takes
            // only ZERO or FLOAT when reading a float.
            return Find(tag, isRequire, out byte type) ? (float)ReadReal(type) : n;
        }

        public double Read(double n, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? ReadReal(type) : n;
        }

        public string Read(string s, int tag, bool isRequire)
        {
            return Find(tag, isRequire, out byte type) ? ReadString(type) : s;
        }

        private string ReadString(byte type)
        {
            int len;
            if (type == JceType.STRING1)
                len = Take(1)[0];
            else if (type == JceType.STRING4)
                len = BinaryPrimitives.ReadInt32BigEndian(Take(4));
            else
                throw new JceDecodeException("Jce: type mismatch, string expected, got " + type);
            return Encoding.UTF8.GetString(Take(len));
        }

        /// <summary>
        /// Reads a list, map, struct or byte list. The type comes from T (the passed value is often null);
        /// the result is returned as object for the caller to cast.
        /// </summary>
        public object Read<T>(T o, int tag, bool isRequire)
        {
            Type t = typeof(T) == typeof(object) && o != null ? o.GetType() : typeof(T);
            if (!Find(tag, isRequire, out byte type))
                return o;
            return ReadValue(t, type);
        }

        private object ReadValue(Type t, byte type)
        {
            if (t == typeof(bool)) return ReadInteger(type) != 0;
            if (t == typeof(byte)) return (byte)ReadInteger(type);
            if (t == typeof(short)) return (short)ReadInteger(type);
            if (t == typeof(int)) return (int)ReadInteger(type);
            if (t == typeof(long)) return ReadInteger(type);
            if (t == typeof(float)) return (float)ReadReal(type);
            if (t == typeof(double)) return ReadReal(type);
            if (t == typeof(string)) return ReadString(type);
            if (t.IsEnum) return Enum.ToObject(t, ReadInteger(type));
            if (typeof(JceStruct).IsAssignableFrom(t))
            {
                if (type != JceType.STRUCT_BEGIN)
                    throw new JceDecodeException("Jce: type mismatch, struct expected, got " + type);
                var st = (JceStruct)Activator.CreateInstance(t);
                st.ReadFrom(this);
                SkipToStructEnd();
                return st;
            }
            if (t == typeof(byte[]) || t == typeof(List<byte>))
            {
                byte[] bytes;
                if (type == JceType.SIMPLE_LIST)
                {
                    // The element head inside a simple list is read but its type is not checked;
                    // the Jce library throws a type mismatch unless that type is BYTE.
                    ReadHead();
                    bytes = Take(ReadSize()).ToArray();
                }
                else if (type == JceType.LIST)
                {
                    bytes = new byte[ReadSize()];
                    for (int i = 0; i < bytes.Length; i++)
                        bytes[i] = (byte)ReadInteger(ReadHead().type);
                }
                else
                    throw new JceDecodeException("Jce: type mismatch, bytes expected, got " + type);
                return t == typeof(byte[]) ? bytes : new List<byte>(bytes);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (type != JceType.MAP)
                    throw new JceDecodeException("Jce: type mismatch, map expected, got " + type);
                Type[] kv = t.GetGenericArguments();
                var map = (IDictionary)Activator.CreateInstance(t);
                int n = ReadSize();
                for (int i = 0; i < n; i++)
                {
                    object k = ReadElement(kv[0], 0);
                    object v = ReadElement(kv[1], 1);
                    map[k] = v;
                }
                return map;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (type != JceType.LIST)
                    throw new JceDecodeException("Jce: type mismatch, list expected, got " + type);
                Type e = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                int n = ReadSize();
                for (int i = 0; i < n; i++)
                    list.Add(ReadElement(e, 0));
                return list;
            }
            throw new JceDecodeException("Jce: can't read " + t);
        }

        private object ReadElement(Type t, int tag)
        {
            Find(tag, true, out byte type);
            return ReadValue(t, type);
        }
    }
}
