/*
 * Wraps one int, InstanceID, under Jce tag 0, with write, read and display methods.
 */
using System.Text;
using Wup.Jce;

namespace Joystick {
    public sealed class JoystickRemoved : JceStruct {
        /// <summary>
        /// InstanceID defaults to -1, so a fresh object that decodes a message without tag 0
        /// reports -1.
        /// </summary>
        private int _InstanceID = -1;

        public int InstanceID {
            get { return _InstanceID; }
            set { _InstanceID = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(InstanceID, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            InstanceID = _is.Read(InstanceID, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(InstanceID, "InstanceID");
        }
    }
}
