/*
 * Pairs an int lednumber under tag 0 with an int id under tag 1 in one Jce struct, so it carries
 * the field GamePadLedNumber holds, plus an id.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadLedNumberRes : JceStruct {
        private int _lednumber = 0;

        public int lednumber {
            get { return _lednumber; }
            set { _lednumber = value; }
        }

        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            // lednumber comes first under tag 0 here, while GamePadLedNumberReq puts id at tag 0,
            // so the two structs do not share a layout.
            _os.Write(lednumber, 0);
            _os.Write(id, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Both reads are optional, so a missing field keeps its earlier value.
            lednumber = _is.Read(lednumber, 0, false);
            id = _is.Read(id, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lednumber, "lednumber");
            _ds.Display(id, "id");
        }
    }
}
