/*
 * Holds a single list of strings at JCE tag 0, which WriteTo, ReadFrom and Display handle alone.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameConfigInfo : JceStruct {
        /// <summary>
        /// No initializer, so the list is null until assigned or read.
        /// </summary>
        public List<string> vLoadingGameDesc { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(vLoadingGameDesc, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            vLoadingGameDesc = (List<string>) _is.Read(vLoadingGameDesc, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(vLoadingGameDesc, "vLoadingGameDesc");
        }
    }
}
