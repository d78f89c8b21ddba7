/*
 * Holds two int values, leftmotor and rightmotor, plus an id, as a Jce struct under tags 0, 1 and
 * 2, with the write, read and display methods kept in the same field order.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadVibration : JceStruct {
        private int _leftmotor = 0;

        public int leftmotor {
            get { return _leftmotor; }
            set { _leftmotor = value; }
        }

        private int _rightmotor = 0;

        public int rightmotor {
            get { return _rightmotor; }
            set { _rightmotor = value; }
        }

        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(leftmotor, 0);
            _os.Write(rightmotor, 1);
            // id comes last at tag 2 here, whereas GamePadVibrationReq puts id at tag 0.
            _os.Write(id, 2);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so when an instance is reused, a field whose tag is absent
            // keeps the value from the last decode instead of going back to 0.
            leftmotor = _is.Read(leftmotor, 0, false);
            rightmotor = _is.Read(rightmotor, 1, false);
            id = _is.Read(id, 2, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(leftmotor, "leftmotor");
            _ds.Display(rightmotor, "rightmotor");
            _ds.Display(id, "id");
        }
    }
}
