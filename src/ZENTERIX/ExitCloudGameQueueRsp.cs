/*
 * Reply to leaving a queue, carrying only an int iRetCode at tag 0.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ExitCloudGameQueueRsp : JceStruct {
        private int _iRetCode = 0;

        public int iRetCode {
            get { return _iRetCode; }
            set { _iRetCode = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iRetCode, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // A missing tag 0 keeps iRetCode's current value, which is 0 on a new object.
            iRetCode = _is.Read(iRetCode, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iRetCode, "iRetCode");
        }
    }
}
