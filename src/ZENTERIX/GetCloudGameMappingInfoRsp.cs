/*
 * Mapping reply carrying one Dictionary at tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameMappingInfoRsp : JceStruct {
        /// <summary>
        /// Keys are strings and values are ints. The map has no initializer, so it is null until
        /// set or read.
        /// </summary>
        public Dictionary<string, int> mpCGid2ZenterixGid { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(mpCGid2ZenterixGid, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            mpCGid2ZenterixGid = (Dictionary<string, int>) _is.Read(mpCGid2ZenterixGid, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(mpCGid2ZenterixGid, "mpCGid2ZenterixGid");
        }
    }
}
