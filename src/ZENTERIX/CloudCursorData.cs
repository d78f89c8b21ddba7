/*
 * Bundles ten cursor fields into one Jce struct: an int visable, a position x, y and a size width,
 * height, the raw cursor_image_data bytes, a long cloud_version, two strings data_md5 and
 * cursor_image_type, and an int sn. WriteTo, ReadFrom and Display all take them in the same order
 * under tags 0 to 9.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudCursorData : JceStruct {
        /// <summary>
        /// visable is stored as an int, not a bool, so any int value goes out under tag 0
        /// unchanged.
        /// </summary>
        private int _visable = 0;

        public int visable {
            get { return _visable; }
            set { _visable = value; }
        }

        private int _x = 0;

        public int x {
            get { return _x; }
            set { _x = value; }
        }

        private int _y = 0;

        public int y {
            get { return _y; }
            set { _y = value; }
        }

        private int _width = 0;

        public int width {
            get { return _width; }
            set { _width = value; }
        }

        private int _height = 0;

        public int height {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// This list has no initializer, unlike the string fields, which start as empty strings, so
        /// it is null until it is assigned or decoded.
        /// </summary>
        public  List< byte > cursor_image_data { get; set; }

        /// <summary>
        /// cloud_version is a 64-bit value, so tag 6 must be decoded as a long.
        /// </summary>
        private long _cloud_version = 0;

        public long cloud_version {
            get { return _cloud_version; }
            set { _cloud_version = value; }
        }

        /// <summary>
        /// Both string fields start as empty strings rather than null, so a fresh object writes
        /// empty strings for tags 7 and 8.
        /// </summary>
        private string _data_md5 = "";

        public string data_md5 {
            get { return _data_md5; }
            set { _data_md5 = value; }
        }

        private string _cursor_image_type = "";

        public string cursor_image_type {
            get { return _cursor_image_type; }
            set { _cursor_image_type = value; }
        }

        private int _sn = 0;

        public int sn {
            get { return _sn; }
            set { _sn = value; }
        }

        /// <summary>
        /// Tags 0 to 9 follow declaration order, and the image bytes sit at tag 5, between the size
        /// and the version.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(visable, 0);
            _os.Write(x, 1);
            _os.Write(y, 2);
            _os.Write(width, 3);
            _os.Write(height, 4);
            _os.Write(cursor_image_data, 5);
            _os.Write(cloud_version, 6);
            _os.Write(data_md5, 7);
            _os.Write(cursor_image_type, 8);
            _os.Write(sn, 9);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Every read is optional and passes the current value. For example, once a decode has
            // set width to 32, a later message without tag 3 still leaves width at 32, and one
            // without tag 5 keeps the earlier image bytes.
            visable = _is.Read(visable, 0, false);
            x = _is.Read(x, 1, false);
            y = _is.Read(y, 2, false);
            width = _is.Read(width, 3, false);
            height = _is.Read(height, 4, false);
            cursor_image_data = (List< byte >) _is.Read(cursor_image_data, 5, false);
            cloud_version = _is.Read(cloud_version, 6, false);
            data_md5 = _is.Read(data_md5, 7, false);
            cursor_image_type = _is.Read(cursor_image_type, 8, false);
            sn = _is.Read(sn, 9, false);
        }
        
        /// <summary>
        /// The labels match the property names, including the spelling of visable.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(visable, "visable");
            _ds.Display(x, "x");
            _ds.Display(y, "y");
            _ds.Display(width, "width");
            _ds.Display(height, "height");
            _ds.Display(cursor_image_data, "cursor_image_data");
            _ds.Display(cloud_version, "cloud_version");
            _ds.Display(data_md5, "data_md5");
            _ds.Display(cursor_image_type, "cursor_image_type");
            _ds.Display(sn, "sn");
        }
    }
}
