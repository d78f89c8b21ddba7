// Stand-in for the Jce/Wup serialization library: prints a struct's fields, one per line, for logs.
using System.Collections;
using System.Text;

namespace Wup.Jce
{
    public class JceDisplayer
    {
        private readonly StringBuilder _sb;
        private readonly int _level;

        public JceDisplayer(StringBuilder sb, int level)
        {
            _sb = sb;
            _level = level;
        }

        public JceDisplayer Display(object v, string fieldName)
        {
            // Indents four spaces per level, where the Jce library's displayer indents one tab per
            // level.
            _sb.Append(' ', _level * 4);
            if (fieldName != null)
                _sb.Append(fieldName).Append(": ");
            switch (v)
            {
                case null:
                    _sb.AppendLine("null");
                    break;
                case JceStruct st:
                    _sb.AppendLine("{");
                    st.Display(_sb, _level + 1);
                    _sb.Append(' ', _level * 4).AppendLine("}");
                    break;
                case string s:
                    _sb.AppendLine(s);
                    break;
                // A byte list prints only its count here; the Jce library's displayer prints the
                // bytes as hex.
                case System.Collections.Generic.List<byte> bytes:
                    _sb.Append(bytes.Count).AppendLine(" bytes");
                    break;
                case IDictionary map:
                    _sb.Append(map.Count).AppendLine(", {");
                    foreach (DictionaryEntry e in map)
                    {
                        new JceDisplayer(_sb, _level + 1).Display(e.Key, null);
                        new JceDisplayer(_sb, _level + 2).Display(e.Value, null);
                    }
                    _sb.Append(' ', _level * 4).AppendLine("}");
                    break;
                case IList list:
                    _sb.Append(list.Count).AppendLine(", [");
                    foreach (object item in list)
                        new JceDisplayer(_sb, _level + 1).Display(item, null);
                    _sb.Append(' ', _level * 4).AppendLine("]");
                    break;
                default:
                    _sb.Append(v).AppendLine();
                    break;
            }
            return this;
        }
    }
}
