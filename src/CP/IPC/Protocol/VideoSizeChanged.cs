/*
 * A Jce struct of four unsigned ints, left, top, width and height, at tags 0 to 3, each starting
 * at 0.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class VideoSizeChanged : JceStruct {
        private uint _left = 0;

        public uint left {
            get { return _left; }
            set { _left = value; }
        }

        private uint _top = 0;

        public uint top {
            get { return _top; }
            set { _top = value; }
        }

        private uint _width = 0;

        public uint width {
            get { return _width; }
            set { _width = value; }
        }

        private uint _height = 0;

        public uint height {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Writes in tag order 0 to 3, and ReadFrom uses the same order and tags.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(left, 0);
            _os.Write(top, 1);
            _os.Write(width, 2);
            _os.Write(height, 3);
        }

        /// <summary>
        /// Each field is read as a long and cast back to uint, which keeps the low 32 bits. For
        /// example, 4294967297 would become 1, while values within the uint range come back
        /// unchanged.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            left = (uint) _is.Read((long) left, 0, false);
            top = (uint) _is.Read((long) top, 1, false);
            width = (uint) _is.Read((long) width, 2, false);
            height = (uint) _is.Read((long) height, 3, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(left, "left");
            _ds.Display(top, "top");
            _ds.Display(width, "width");
            _ds.Display(height, "height");
        }
    }
}
