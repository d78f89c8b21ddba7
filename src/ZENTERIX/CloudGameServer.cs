/*
 * Holds a string serverIp, an int env and a string version as a Jce struct under tags 0, 1 and 2,
 * with write, read and display methods in that order.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameServer : JceStruct {
        /// <summary>
        /// Both strings start as empty strings rather than null, so a fresh object writes empty
        /// strings for tags 0 and 2.
        /// </summary>
        private string _serverIp = "";

        public string serverIp {
            get { return _serverIp; }
            set { _serverIp = value; }
        }

        /// <summary>
        /// env is a plain int with no range check, and 0 is both its default and what a fresh
        /// object gets when the tag is absent.
        /// </summary>
        private int _env = 0;

        public int env {
            get { return _env; }
            set { _env = value; }
        }

        private string _version = "";

        public string version {
            get { return _version; }
            set { _version = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(serverIp, 0);
            _os.Write(env, 1);
            _os.Write(version, 2);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so a message that lacks tag 2 leaves version as it was.
            serverIp = _is.Read(serverIp, 0, false);
            env = _is.Read(env, 1, false);
            version = _is.Read(version, 2, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(serverIp, "serverIp");
            _ds.Display(env, "env");
            _ds.Display(version, "version");
        }
    }
}
