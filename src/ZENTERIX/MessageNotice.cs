/*
 * Notice struct combining the sender's info (a nested MessageSenderInfo at tag 0), the content
 * text at tag 1 and an integer show mode at tag 2. Writing tUserInfo delegates to that nested
 * struct's own WriteTo.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class MessageNotice : JceStruct {
        /// <summary>
        /// Null until it is set or decoded; the text and mode fields instead start as an empty
        /// string and 0.
        /// </summary>
        public MessageSenderInfo tUserInfo { get; set; }

        private string _sContent = "";

        public string sContent {
            get { return _sContent; }
            set { _sContent = value; }
        }

        private int _iShowMode = 0;

        public int iShowMode {
            get { return _iShowMode; }
            set { _iShowMode = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tUserInfo, 0);
            _os.Write(sContent, 1);
            _os.Write(iShowMode, 2);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The nested sender info is cast back from the general value Read returns, and each
            // tag is optional on read.
            tUserInfo = (MessageSenderInfo) _is.Read(tUserInfo, 0, false);
            sContent = _is.Read(sContent, 1, false);
            iShowMode = _is.Read(iShowMode, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tUserInfo, "tUserInfo");
            _ds.Display(sContent, "sContent");
            _ds.Display(iShowMode, "iShowMode");
        }
    }
}
