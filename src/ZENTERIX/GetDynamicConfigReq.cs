/*
 * Config request: a UserId at tag 0 and a string-to-string Dictionary, mpItems, at tag 1.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetDynamicConfigReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned or read.
        /// </summary>
        public Dictionary<string, string> mpItems { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(mpItems, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            mpItems = (Dictionary<string, string>) _is.Read(mpItems, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(mpItems, "mpItems");
        }
    }
}
