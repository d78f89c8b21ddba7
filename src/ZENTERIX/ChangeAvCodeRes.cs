/*
 * Carries an int id under tag 0, a byte list avcode_data under tag 1 and an int rs under tag 2 as
 * one Jce struct.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ChangeAvCodeRes : JceStruct {
        /// <summary>
        /// This list is declared first but written second, because its tag is 1, between id and rs.
        /// It has no initializer, so it is null until it is set or read.
        /// </summary>
        public  List< byte > avcode_data { get; set; }

        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        private int _rs = 0;

        public int rs {
            get { return _rs; }
            set { _rs = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(id, 0);
            _os.Write(avcode_data, 1);
            _os.Write(rs, 2);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Every read is optional, so an absent tag keeps the field's current value.
            id = _is.Read(id, 0, false);
            // The result of Read is cast back to List<byte> before it is stored.
            avcode_data = (List< byte >) _is.Read(avcode_data, 1, false);
            rs = _is.Read(rs, 2, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(id, "id");
            _ds.Display(avcode_data, "avcode_data");
            _ds.Display(rs, "rs");
        }
    }
}
