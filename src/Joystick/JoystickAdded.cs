/*
 * Records an InstanceID and four int counts, Axes, Balls, Hats and Buttons, and writes, reads and
 * displays them as a Jce struct under tags 0 to 4, in declaration order.
 */
using System.Text;
using Wup.Jce;

namespace Joystick {
    public sealed class JoystickAdded : JceStruct {
        /// <summary>
        /// InstanceID starts at -1, while the four counts start at 0, so a fresh object that
        /// decodes a message without tag 0 ends with InstanceID -1, not 0.
        /// </summary>
        private int _InstanceID = -1;
        private int _Axes = 0;
        private int _Balls = 0;
        private int _Hats = 0;
        private int _Buttons = 0;

        public int InstanceID {
            get { return _InstanceID; }
            set { _InstanceID = value; }
        }

        public int Axes {
            get { return _Axes; }
            set { _Axes = value; }
        }

        public int Balls {
            get { return _Balls; }
            set { _Balls = value; }
        }

        public int Hats {
            get { return _Hats; }
            set { _Hats = value; }
        }

        public int Buttons {
            get { return _Buttons; }
            set { _Buttons = value; }
        }

        /// <summary>
        /// Each value goes out under a fixed tag, and ReadFrom reads the same tags, so a round trip
        /// restores every field.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(InstanceID, 0);
            _os.Write(Axes, 1);
            _os.Write(Balls, 2);
            _os.Write(Hats, 3);
            _os.Write(Buttons, 4);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Each read passes the current value as its fallback. For example, a message that
            // carries only Axes=2 decodes into a fresh object as InstanceID -1, Axes 2, and Balls,
            // Hats and Buttons 0.
            InstanceID = _is.Read(InstanceID, 0, false);
            Axes = _is.Read(Axes, 1, false);
            Balls = _is.Read(Balls, 2, false);
            Hats = _is.Read(Hats, 3, false);
            Buttons = _is.Read(Buttons, 4, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(InstanceID, "InstanceID");
            _ds.Display(Axes, "Axes");
            _ds.Display(Balls, "Balls");
            _ds.Display(Hats, "Hats");
            _ds.Display(Buttons, "Buttons");
        }
    }
}
