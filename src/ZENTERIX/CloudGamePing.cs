/*
 * Carries four long values, lId, lClientSendTs, lProxySendTs and lPorxyBackTs, under Jce tags 0 to
 * 3, and writes, reads and displays them in that order.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGamePing : JceStruct {
        private long _lId = 0;

        public long lId {
            get { return _lId; }
            set { _lId = value; }
        }

        private long _lClientSendTs = 0;

        public long lClientSendTs {
            get { return _lClientSendTs; }
            set { _lClientSendTs = value; }
        }

        private long _lProxySendTs = 0;

        public long lProxySendTs {
            get { return _lProxySendTs; }
            set { _lProxySendTs = value; }
        }

        /// <summary>
        /// The name lPorxyBackTs is spelled this way in the property, in WriteTo, in ReadFrom and
        /// in the Display label, so all four must change together if it is renamed.
        /// </summary>
        private long _lPorxyBackTs = 0;

        public long lPorxyBackTs {
            get { return _lPorxyBackTs; }
            set { _lPorxyBackTs = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            // Tags 0 to 3 follow declaration order, and each value is a long that must be decoded
            // as one.
            _os.Write(lId, 0);
            _os.Write(lClientSendTs, 1);
            _os.Write(lProxySendTs, 2);
            _os.Write(lPorxyBackTs, 3);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so an absent tag keeps the current value. For example, a
            // reused instance that receives only tags 0 and 1 keeps its earlier lProxySendTs and
            // lPorxyBackTs.
            lId = _is.Read(lId, 0, false);
            lClientSendTs = _is.Read(lClientSendTs, 1, false);
            lProxySendTs = _is.Read(lProxySendTs, 2, false);
            lPorxyBackTs = _is.Read(lPorxyBackTs, 3, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lId, "lId");
            _ds.Display(lClientSendTs, "lClientSendTs");
            _ds.Display(lProxySendTs, "lProxySendTs");
            _ds.Display(lPorxyBackTs, "lPorxyBackTs");
        }
    }
}
