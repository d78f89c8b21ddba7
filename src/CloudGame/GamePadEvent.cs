/*
 * Bundles a list of GamePadInput records with an int pad_id as one Jce struct, under tags 0 and 1,
 * with WriteTo, ReadFrom and Display all taking the fields in that order.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadEvent : JceStruct {
        /// <summary>
        /// This list has no initializer, so it is null until it is assigned or filled by ReadFrom.
        /// </summary>
        public  List< GamePadInput > inputs { get; set; }

        private int _pad_id = 0;

        public int pad_id {
            get { return _pad_id; }
            set { _pad_id = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(inputs, 0);
            _os.Write(pad_id, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            inputs = (List< GamePadInput >) _is.Read(inputs, 0, false);
            // The read passes false, so a missing tag 1 is not an error and pad_id keeps its
            // current value.
            pad_id = _is.Read(pad_id, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(inputs, "inputs");
            _ds.Display(pad_id, "pad_id");
        }
    }
}
