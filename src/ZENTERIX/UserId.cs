/*
 * Identity struct embedded at tag 0 by most request structs here. It carries a numeric uid, a guid
 * string and a user-agent string at tags 0 to 2, counted inside the nested struct.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class UserId : JceStruct {
        private long _lUid = 0;

        public long lUid {
            get { return _lUid; }
            set { _lUid = value; }
        }

        /// <summary>
        /// Strings default to empty, so an unset guid is encoded as an empty string.
        /// </summary>
        private string _sGuid = "";

        public string sGuid {
            get { return _sGuid; }
            set { _sGuid = value; }
        }

        private string _sZenteRixUA = "";

        public string sZenteRixUA {
            get { return _sZenteRixUA; }
            set { _sZenteRixUA = value; }
        }

        /// <summary>
        /// Written in tag order 0 to 2; each enclosing request encodes this struct through this
        /// method.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(lUid, 0);
            _os.Write(sGuid, 1);
            _os.Write(sZenteRixUA, 2);
        }

        /// <summary>
        /// Each field is optional on read, so an id holding only a uid decodes with empty strings.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            lUid = _is.Read(lUid, 0, false);
            sGuid = _is.Read(sGuid, 1, false);
            sZenteRixUA = _is.Read(sZenteRixUA, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lUid, "lUid");
            _ds.Display(sGuid, "sGuid");
            _ds.Display(sZenteRixUA, "sZenteRixUA");
        }
    }
}
