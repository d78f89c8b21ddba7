/*
 * Carries a single integer, iPeakViewer, as a Jce struct under tag 0. WriteTo and ReadFrom must
 * use the same tag so the value survives a round trip.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetLiveSummaryRsp : JceStruct {
        private int _iPeakViewer = 0;

        public int iPeakViewer {
            get { return _iPeakViewer; }
            set { _iPeakViewer = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iPeakViewer, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Passing false marks tag 0 as not required, so an absent tag leaves the current
            // value, 0 by default.
            iPeakViewer = _is.Read(iPeakViewer, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iPeakViewer, "iPeakViewer");
        }
    }
}
