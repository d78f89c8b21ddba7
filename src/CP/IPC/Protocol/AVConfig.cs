/*
 * A Jce struct that holds one list of AVConfigItem pairs at tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class AVConfig : JceStruct {
        /// <summary>
        /// It has no initializer, so the list stays null until it is assigned or read.
        /// </summary>
        public List<AVConfigItem> configs { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(configs, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            configs = (List<AVConfigItem>) _is.Read(configs, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(configs, "configs");
        }
    }
}
