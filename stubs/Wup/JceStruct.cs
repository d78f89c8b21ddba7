// Stand-in for the Jce/Wup serialization library: the base of every Jce struct.
using System.Text;

namespace Wup.Jce
{
    public abstract class JceStruct
    {
        public abstract void WriteTo(JceOutputStream _os);

        public abstract void ReadFrom(JceInputStream _is);

        public virtual void Display(StringBuilder _os, int _level)
        {
        }
    }

    public class JceDecodeException : System.Exception
    {
        public JceDecodeException(string message) : base(message)
        {
        }
    }

    /// <summary>Jce field types: the low four bits of a field's head byte.</summary>
    internal static class JceType
    {
        public const byte BYTE = 0, SHORT = 1, INT = 2, LONG = 3, FLOAT = 4, DOUBLE = 5, STRING1 = 6, STRING4 = 7,
            MAP = 8, LIST = 9, STRUCT_BEGIN = 10, STRUCT_END = 11, ZERO = 12, SIMPLE_LIST = 13;
    }
}
