/*
 * Holds one joystick input as six ints: InstanceID, InputType, InputIndex, InputStatus and an X, Y
 * pair. They are written and read as a Jce struct under tags 0 to 5 in that order, and Display
 * prints the same fields by name.
 */
using System.Text;
using Wup.Jce;

namespace Joystick {
    public sealed class JoystickEvent : JceStruct {
        /// <summary>
        /// InstanceID defaults to -1, as in JoystickAdded and JoystickRemoved, and every other
        /// field defaults to 0.
        /// </summary>
        private int _InstanceID = -1;
        private int _InputType = 0;
        private int _InputIndex = 0;
        private int _InputStatus = 0;
        private int _X = 0;
        private int _Y = 0;

        public int InstanceID {
            get { return _InstanceID; }
            set { _InstanceID = value; }
        }

        public int InputType {
            get { return _InputType; }
            set { _InputType = value; }
        }

        public int InputIndex {
            get { return _InputIndex; }
            set { _InputIndex = value; }
        }

        public int InputStatus {
            get { return _InputStatus; }
            set { _InputStatus = value; }
        }

        public int X {
            get { return _X; }
            set { _X = value; }
        }

        public int Y {
            get { return _Y; }
            set { _Y = value; }
        }

        /// <summary>
        /// Tags 0 to 5 follow declaration order. A new field needs a new tag rather than a reused
        /// one, or older encodings would decode into the wrong field.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(InstanceID, 0);
            _os.Write(InputType, 1);
            _os.Write(InputIndex, 2);
            _os.Write(InputStatus, 3);
            _os.Write(X, 4);
            _os.Write(Y, 5);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so a reused instance keeps old values for absent tags. For
            // example, after decoding X=10 and Y=20, a message with only InputStatus leaves X at
            // 10 and Y at 20.
            InstanceID = _is.Read(InstanceID, 0, false);
            InputType = _is.Read(InputType, 1, false);
            InputIndex = _is.Read(InputIndex, 2, false);
            InputStatus = _is.Read(InputStatus, 3, false);
            X = _is.Read(X, 4, false);
            Y = _is.Read(Y, 5, false);
        }
        
        /// <summary>
        /// The labels match the property names, so the dump lines up with the fields.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(InstanceID, "InstanceID");
            _ds.Display(InputType, "InputType");
            _ds.Display(InputIndex, "InputIndex");
            _ds.Display(InputStatus, "InputStatus");
            _ds.Display(X, "X");
            _ds.Display(Y, "Y");
        }
    }
}
