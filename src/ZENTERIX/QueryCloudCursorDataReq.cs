/*
 * Carries a long local_version under tag 0 and an int sn under tag 1 as one Jce struct.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class QueryCloudCursorDataReq : JceStruct {
        /// <summary>
        /// local_version is a long, the same type as cloud_version in CloudCursorData, though that
        /// field sits at tag 6 there and this one sits at tag 0.
        /// </summary>
        private long _local_version = 0;

        public long local_version {
            get { return _local_version; }
            set { _local_version = value; }
        }

        private int _sn = 0;

        public int sn {
            get { return _sn; }
            set { _sn = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(local_version, 0);
            _os.Write(sn, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so absent tags keep the current values, which are both 0 on
            // a fresh object.
            local_version = _is.Read(local_version, 0, false);
            sn = _is.Read(sn, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(local_version, "local_version");
            _ds.Display(sn, "sn");
        }
    }
}
