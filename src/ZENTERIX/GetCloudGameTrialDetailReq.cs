/*
 * Trial-detail request: a UserId at tag 0 and a List of strings, vGamePackage, at tag 1.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameTrialDetailReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// Like tId, this list has no initializer and is null until set or read.
        /// </summary>
        public List<string> vGamePackage { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(vGamePackage, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            // The cast restores List<string> from Read's general result.
            vGamePackage = (List<string>) _is.Read(vGamePackage, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(vGamePackage, "vGamePackage");
        }
    }
}
