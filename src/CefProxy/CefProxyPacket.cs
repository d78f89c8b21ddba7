using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace CefProxy {
    public sealed class CefProxyPacket : JceStruct {
        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        public  List< byte > body { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(id, 0);
            _os.Write(body, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            id = _is.Read(id, 0, false);
            body = (List< byte >) _is.Read(body, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(id, "id");
            _ds.Display(body, "body");
        }
    }
}
