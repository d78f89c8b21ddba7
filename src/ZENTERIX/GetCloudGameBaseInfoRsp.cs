/*
 * Page of results: a List of CloudGameBaseInfo at tag 0 and an int iHasMore at tag 1.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameBaseInfoRsp : JceStruct {
        public List<CloudGameBaseInfo> vCloudGame { get; set; }

        private int _iHasMore = 0;

        public int iHasMore {
            get { return _iHasMore; }
            set { _iHasMore = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(vCloudGame, 0);
            _os.Write(iHasMore, 1);
        }

        /// <summary>
        /// vCloudGame starts null and iHasMore starts 0. Absent tags keep those values on a new
        /// object, and the cast restores the list type.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            vCloudGame = (List<CloudGameBaseInfo>) _is.Read(vCloudGame, 0, false);
            iHasMore = _is.Read(iHasMore, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(vCloudGame, "vCloudGame");
            _ds.Display(iHasMore, "iHasMore");
        }
    }
}
