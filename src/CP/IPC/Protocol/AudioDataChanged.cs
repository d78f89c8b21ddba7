/*
 * A Jce struct with no fields: it writes nothing, reads nothing and displays nothing.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class AudioDataChanged : JceStruct {
        override public void WriteTo(JceOutputStream _os)  {
        }

        override public void ReadFrom(JceInputStream _is)  {
        }
        
        override public void Display(StringBuilder _os, int _level) {
        }
    }
}
