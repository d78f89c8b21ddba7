/*
 * Turns a bitmap into a WPF cursor by writing an in-memory .cur file whose single image is
 * PNG-encoded.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Input;

namespace CP.MainFrame.Utility
{
    internal static class CursorHelper
    {
        /// <summary>
        /// 由图片生成光标 (写成带热点的.cur, 内含png)
        /// </summary>
        public static Cursor InternalCreateCursor(System.Drawing.Bitmap bmp, int xHotSpot, int yHotSpot)
        {
            byte[] png;
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            var cur = new MemoryStream();
            var w = new BinaryWriter(cur);
            // Directory header: reserved 0, type 2 for a cursor, and one image; the entry that
            // follows stores width and height as bytes, where 0 means 256 or larger.
            w.Write((short)0);
            w.Write((short)2);
            w.Write((short)1);
            w.Write((byte)(bmp.Width >= 256 ? 0 : bmp.Width));
            w.Write((byte)(bmp.Height >= 256 ? 0 : bmp.Height));
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((short)xHotSpot);
            w.Write((short)yHotSpot);
            w.Write(png.Length);
            // Image data starts at offset 22, after the 6-byte header and the single 16-byte
            // entry; the stream is rewound so Cursor reads from the start.
            w.Write(22);
            w.Write(png);
            w.Flush();
            cur.Position = 0;
            return new Cursor(cur);
        }
    }
}
