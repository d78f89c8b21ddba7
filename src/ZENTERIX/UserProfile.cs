/*
 * Carries a single UserBase in a Jce struct under tag 0; writing, reading and display each hand
 * that one field to the Jce stream or displayer.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class UserProfile : JceStruct {
        public UserBase tUserBase { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tUserBase, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tUserBase = (UserBase) _is.Read(tUserBase, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tUserBase, "tUserBase");
        }
    }
}
