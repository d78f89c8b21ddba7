/*
 * Config reply holding one string-to-string Dictionary at tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetDynamicConfigRsp : JceStruct {
        public Dictionary<string, string> mpConfig { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(mpConfig, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The cast restores the dictionary type; a missing tag leaves mpConfig at its current
            // value.
            mpConfig = (Dictionary<string, string>) _is.Read(mpConfig, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(mpConfig, "mpConfig");
        }
    }
}
