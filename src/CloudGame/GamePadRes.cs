/*
 * Carries three ints, code, sn and id, under Jce tags 0, 1 and 2. WriteTo and ReadFrom take them
 * in that tag order, and Display prints each one by name.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadRes : JceStruct {
        private int _code = 0;

        public int code {
            get { return _code; }
            set { _code = value; }
        }

        private int _sn = 0;

        public int sn {
            get { return _sn; }
            set { _sn = value; }
        }

        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(code, 0);
            // sn sits at tag 1 here but at tag 0 in GamePadPlugInReq, so each struct must be
            // decoded with its own tags.
            _os.Write(sn, 1);
            _os.Write(id, 2);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so an absent tag leaves that field unchanged.
            code = _is.Read(code, 0, false);
            sn = _is.Read(sn, 1, false);
            id = _is.Read(id, 2, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(code, "code");
            _ds.Display(sn, "sn");
            _ds.Display(id, "id");
        }
    }
}
