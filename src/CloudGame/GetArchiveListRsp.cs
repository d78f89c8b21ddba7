/*
 * Carries a game's archives as a JCE list of GameArchive at tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace CloudGame {
    public sealed class GetArchiveListRsp : JceStruct {
        /// <summary>
        /// The list has no initializer and is null until assigned or read.
        /// </summary>
        public List<GameArchive> vArchiveList { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(vArchiveList, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            vArchiveList = (List<GameArchive>) _is.Read(vArchiveList, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(vArchiveList, "vArchiveList");
        }
    }
}
