/*
 * A notice carrying a single attendee count at JCE tag 0, defaulting to 0; WriteTo, ReadFrom and
 * Display each handle just that field.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class AttendeeCountNotice : JceStruct {
        private int _iAttendeeCount = 0;

        public int iAttendeeCount {
            get { return _iAttendeeCount; }
            set { _iAttendeeCount = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iAttendeeCount, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read as not required, passing the current count as the fallback.
            iAttendeeCount = _is.Read(iAttendeeCount, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iAttendeeCount, "iAttendeeCount");
        }
    }
}
