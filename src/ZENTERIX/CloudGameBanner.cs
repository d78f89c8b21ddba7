/*
 * Describes a banner as five strings (title, description, picture, background and game package),
 * written and read under JCE tags 0 to 4 in declaration order.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameBanner : JceStruct {
        /// <summary>
        /// All five strings start empty, so an unset banner serializes as empty strings rather than
        /// nulls.
        /// </summary>
        private string _sTitle = "";

        public string sTitle {
            get { return _sTitle; }
            set { _sTitle = value; }
        }

        private string _sDesc = "";

        public string sDesc {
            get { return _sDesc; }
            set { _sDesc = value; }
        }

        private string _sBannerPic = "";

        public string sBannerPic {
            get { return _sBannerPic; }
            set { _sBannerPic = value; }
        }

        private string _sBannerBackground = "";

        public string sBannerBackground {
            get { return _sBannerBackground; }
            set { _sBannerBackground = value; }
        }

        private string _sGamePackage = "";

        public string sGamePackage {
            get { return _sGamePackage; }
            set { _sGamePackage = value; }
        }

        /// <summary>
        /// Tags must stay aligned with ReadFrom and the peer's schema. Swapping two string tags
        /// would not fail decoding but would put values into the wrong fields.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sTitle, 0);
            _os.Write(sDesc, 1);
            _os.Write(sBannerPic, 2);
            _os.Write(sBannerBackground, 3);
            _os.Write(sGamePackage, 4);
        }

        /// <summary>
        /// Each field is read as not required, with its current value passed as the fallback.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            sTitle = _is.Read(sTitle, 0, false);
            sDesc = _is.Read(sDesc, 1, false);
            sBannerPic = _is.Read(sBannerPic, 2, false);
            sBannerBackground = _is.Read(sBannerBackground, 3, false);
            sGamePackage = _is.Read(sGamePackage, 4, false);
        }

        /// <summary>
        /// Display lists the fields in tag order.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sTitle, "sTitle");
            _ds.Display(sDesc, "sDesc");
            _ds.Display(sBannerPic, "sBannerPic");
            _ds.Display(sBannerBackground, "sBannerBackground");
            _ds.Display(sGamePackage, "sGamePackage");
        }
    }
}
