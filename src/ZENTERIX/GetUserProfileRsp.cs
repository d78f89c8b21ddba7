/*
 * Response struct wrapping one nested UserProfile at tag 0, which is null until it is set or
 * decoded.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetUserProfileRsp : JceStruct {
        public UserProfile tUserProfile { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tUserProfile, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The cast is needed because Read returns the nested struct as a general value.
            tUserProfile = (UserProfile) _is.Read(tUserProfile, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tUserProfile, "tUserProfile");
        }
    }
}
