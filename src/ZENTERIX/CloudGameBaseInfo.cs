/*
 * Describes a cloud game's base info as a JCE struct of thirteen fields. These are name,
 * description, web picture and package strings, four int type codes, lists of corner marks and
 * preview infos, an evaluation string, a double score and a list of labels. Tags run 0 to 12 in
 * declaration order, and WriteTo, ReadFrom and Display visit the fields in that same order.
 * CloudGameDetailInfo nests one of these at its tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameBaseInfo : JceStruct {
        private string _sGameName = "";

        public string sGameName {
            get { return _sGameName; }
            set { _sGameName = value; }
        }

        private string _sDesc = "";

        public string sDesc {
            get { return _sDesc; }
            set { _sDesc = value; }
        }

        private string _sWebPic = "";

        public string sWebPic {
            get { return _sWebPic; }
            set { _sWebPic = value; }
        }

        private string _sGamePackage = "";

        public string sGamePackage {
            get { return _sGamePackage; }
            set { _sGamePackage = value; }
        }

        /// <summary>
        /// The four int codes default to 0; their values are not interpreted in this struct.
        /// </summary>
        private int _iMouseType = 0;

        public int iMouseType {
            get { return _iMouseType; }
            set { _iMouseType = value; }
        }

        private int _iGameType = 0;

        public int iGameType {
            get { return _iGameType; }
            set { _iGameType = value; }
        }

        private int _iTrialType = 0;

        public int iTrialType {
            get { return _iTrialType; }
            set { _iTrialType = value; }
        }

        private int _iCodeRateType = 0;

        public int iCodeRateType {
            get { return _iCodeRateType; }
            set { _iCodeRateType = value; }
        }

        /// <summary>
        /// The three lists have no initializer, so they are null until assigned or read, unlike the
        /// strings, which start empty.
        /// </summary>
        public List<CloudGameCornerMark> vCornerMark { get; set; }

        public List<CloudGamePreviewInfo> vPreviewInfo { get; set; }

        private string _sEvaluation = "";

        public string sEvaluation {
            get { return _sEvaluation; }
            set { _sEvaluation = value; }
        }

        /// <summary>
        /// The score is a double and is written with the double overload, so it must be read back
        /// as a double under tag 11.
        /// </summary>
        private double _dIGNScore = 0;

        public double dIGNScore {
            get { return _dIGNScore; }
            set { _dIGNScore = value; }
        }

        public List<string> vGameLabel { get; set; }

        /// <summary>
        /// Any tag change here must be mirrored in ReadFrom and on the peer. The four ints at tags
        /// 4 to 7 could be swapped without a decode failure, silently mixing their values.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sGameName, 0);
            _os.Write(sDesc, 1);
            _os.Write(sWebPic, 2);
            _os.Write(sGamePackage, 3);
            _os.Write(iMouseType, 4);
            _os.Write(iGameType, 5);
            _os.Write(iTrialType, 6);
            _os.Write(iCodeRateType, 7);
            _os.Write(vCornerMark, 8);
            _os.Write(vPreviewInfo, 9);
            _os.Write(sEvaluation, 10);
            _os.Write(dIGNScore, 11);
            _os.Write(vGameLabel, 12);
        }

        /// <summary>
        /// Each read is not required and passes the current value as the fallback; the list reads
        /// need a cast back to their typed lists.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            sGameName = _is.Read(sGameName, 0, false);
            sDesc = _is.Read(sDesc, 1, false);
            sWebPic = _is.Read(sWebPic, 2, false);
            sGamePackage = _is.Read(sGamePackage, 3, false);
            iMouseType = _is.Read(iMouseType, 4, false);
            iGameType = _is.Read(iGameType, 5, false);
            iTrialType = _is.Read(iTrialType, 6, false);
            iCodeRateType = _is.Read(iCodeRateType, 7, false);
            vCornerMark = (List<CloudGameCornerMark>) _is.Read(vCornerMark, 8, false);
            vPreviewInfo = (List<CloudGamePreviewInfo>) _is.Read(vPreviewInfo, 9, false);
            sEvaluation = _is.Read(sEvaluation, 10, false);
            dIGNScore = _is.Read(dIGNScore, 11, false);
            vGameLabel = (List<string>) _is.Read(vGameLabel, 12, false);
        }

        /// <summary>
        /// Display output follows the tag order.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sGameName, "sGameName");
            _ds.Display(sDesc, "sDesc");
            _ds.Display(sWebPic, "sWebPic");
            _ds.Display(sGamePackage, "sGamePackage");
            _ds.Display(iMouseType, "iMouseType");
            _ds.Display(iGameType, "iGameType");
            _ds.Display(iTrialType, "iTrialType");
            _ds.Display(iCodeRateType, "iCodeRateType");
            _ds.Display(vCornerMark, "vCornerMark");
            _ds.Display(vPreviewInfo, "vPreviewInfo");
            _ds.Display(sEvaluation, "sEvaluation");
            _ds.Display(dIGNScore, "dIGNScore");
            _ds.Display(vGameLabel, "vGameLabel");
        }
    }
}
