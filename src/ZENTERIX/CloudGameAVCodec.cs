/*
 * Groups the settings of a video stream and an audio stream into one Jce struct of twenty int
 * fields. The video codec, size, frame rate and bitrate come first under tags 0 to 4, thirteen
 * audio fields follow under tags 5 to 17, then cursor_type takes 18 and video_gop takes 19.
 * WriteTo, ReadFrom and Display all take the fields in that same tag order. Every field defaults
 * to 0, and every read is optional.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameAVCodec : JceStruct {
        /// <summary>
        /// The codec is only carried here as an int; this struct does not check it or map it to
        /// anything.
        /// </summary>
        private int _video_codec = 0;

        public int video_codec {
            get { return _video_codec; }
            set { _video_codec = value; }
        }

        /// <summary>
        /// Width and height are separate ints with no check that they are positive. A 0 here is
        /// also what a fresh object gets when the tag is absent.
        /// </summary>
        private int _video_width = 0;

        public int video_width {
            get { return _video_width; }
            set { _video_width = value; }
        }

        private int _video_height = 0;

        public int video_height {
            get { return _video_height; }
            set { _video_height = value; }
        }

        /// <summary>
        /// Frame rate and bitrate are plain ints with no unit or range applied here, so both ends
        /// must agree on what they mean.
        /// </summary>
        private int _video_fps = 0;

        public int video_fps {
            get { return _video_fps; }
            set { _video_fps = value; }
        }

        private int _video_bitrate = 0;

        public int video_bitrate {
            get { return _video_bitrate; }
            set { _video_bitrate = value; }
        }

        /// <summary>
        /// The audio group starts at tag 5, and Display labels each of its fields with its full
        /// audio_ name.
        /// </summary>
        private int _audio_codec = 0;

        public int audio_codec {
            get { return _audio_codec; }
            set { _audio_codec = value; }
        }

        /// <summary>
        /// Sample format, rate, channels, bits and layout are five separate ints under tags 6 to
        /// 10. Nothing here ties channels to channelLayout, so the two can disagree.
        /// </summary>
        private int _audio_sampleFormat = 0;

        public int audio_sampleFormat {
            get { return _audio_sampleFormat; }
            set { _audio_sampleFormat = value; }
        }

        private int _audio_sampleRate = 0;

        public int audio_sampleRate {
            get { return _audio_sampleRate; }
            set { _audio_sampleRate = value; }
        }

        private int _audio_channels = 0;

        public int audio_channels {
            get { return _audio_channels; }
            set { _audio_channels = value; }
        }

        private int _audio_sampleBits = 0;

        public int audio_sampleBits {
            get { return _audio_sampleBits; }
            set { _audio_sampleBits = value; }
        }

        private int _audio_channelLayout = 0;

        public int audio_channelLayout {
            get { return _audio_channelLayout; }
            set { _audio_channelLayout = value; }
        }

        /// <summary>
        /// The name repeats audio_ as spelled. Its Display label is a separate string literal, so
        /// renaming the property alone would leave dumps using the old name.
        /// </summary>
        private int _audio_audio_bitrate = 0;

        public int audio_audio_bitrate {
            get { return _audio_audio_bitrate; }
            set { _audio_audio_bitrate = value; }
        }

        private int _audio_framesize = 0;

        public int audio_framesize {
            get { return _audio_framesize; }
            set { _audio_framesize = value; }
        }

        private int _audio_compressLevel = 0;

        public int audio_compressLevel {
            get { return _audio_compressLevel; }
            set { _audio_compressLevel = value; }
        }

        /// <summary>
        /// audio_vbr is carried as an int rather than a bool, so any int value survives the round
        /// trip unchanged.
        /// </summary>
        private int _audio_vbr = 0;

        public int audio_vbr {
            get { return _audio_vbr; }
            set { _audio_vbr = value; }
        }

        /// <summary>
        /// Per-frame timing, complexity and profile close the audio group at tags 15 to 17.
        /// </summary>
        private int _audio_timePerEncodedFrame = 0;

        public int audio_timePerEncodedFrame {
            get { return _audio_timePerEncodedFrame; }
            set { _audio_timePerEncodedFrame = value; }
        }

        private int _audio_complexity = 0;

        public int audio_complexity {
            get { return _audio_complexity; }
            set { _audio_complexity = value; }
        }

        private int _audio_profile = 0;

        public int audio_profile {
            get { return _audio_profile; }
            set { _audio_profile = value; }
        }

        /// <summary>
        /// cursor_type sits after the audio group at tag 18, outside both the video and the audio
        /// tag ranges.
        /// </summary>
        private int _cursor_type = 0;

        public int cursor_type {
            get { return _cursor_type; }
            set { _cursor_type = value; }
        }

        /// <summary>
        /// video_gop is declared last and takes tag 19 instead of joining the video fields at tags
        /// 0 to 4. Giving it a lower tag would clash with a field already using that number.
        /// </summary>
        private int _video_gop = 0;

        public int video_gop {
            get { return _video_gop; }
            set { _video_gop = value; }
        }

        /// <summary>
        /// The tag passed to each Write is what the peer matches on. Each of tags 0 to 19 appears
        /// exactly once, in the same order as in ReadFrom.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(video_codec, 0);
            _os.Write(video_width, 1);
            _os.Write(video_height, 2);
            _os.Write(video_fps, 3);
            _os.Write(video_bitrate, 4);
            _os.Write(audio_codec, 5);
            _os.Write(audio_sampleFormat, 6);
            _os.Write(audio_sampleRate, 7);
            _os.Write(audio_channels, 8);
            _os.Write(audio_sampleBits, 9);
            _os.Write(audio_channelLayout, 10);
            _os.Write(audio_audio_bitrate, 11);
            _os.Write(audio_framesize, 12);
            _os.Write(audio_compressLevel, 13);
            _os.Write(audio_vbr, 14);
            _os.Write(audio_timePerEncodedFrame, 15);
            _os.Write(audio_complexity, 16);
            _os.Write(audio_profile, 17);
            _os.Write(cursor_type, 18);
            _os.Write(video_gop, 19);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Each read hands in the current value as its fallback, with required set to false.
            // For example, a message carrying only tags 0 to 4 decodes into a fresh object with
            // the video fields set, and all audio fields, cursor_type and video_gop at 0.
            video_codec = _is.Read(video_codec, 0, false);
            video_width = _is.Read(video_width, 1, false);
            video_height = _is.Read(video_height, 2, false);
            video_fps = _is.Read(video_fps, 3, false);
            video_bitrate = _is.Read(video_bitrate, 4, false);
            audio_codec = _is.Read(audio_codec, 5, false);
            audio_sampleFormat = _is.Read(audio_sampleFormat, 6, false);
            audio_sampleRate = _is.Read(audio_sampleRate, 7, false);
            audio_channels = _is.Read(audio_channels, 8, false);
            audio_sampleBits = _is.Read(audio_sampleBits, 9, false);
            audio_channelLayout = _is.Read(audio_channelLayout, 10, false);
            audio_audio_bitrate = _is.Read(audio_audio_bitrate, 11, false);
            audio_framesize = _is.Read(audio_framesize, 12, false);
            audio_compressLevel = _is.Read(audio_compressLevel, 13, false);
            audio_vbr = _is.Read(audio_vbr, 14, false);
            audio_timePerEncodedFrame = _is.Read(audio_timePerEncodedFrame, 15, false);
            audio_complexity = _is.Read(audio_complexity, 16, false);
            audio_profile = _is.Read(audio_profile, 17, false);
            // On a reused instance, these last two fields keep their earlier values when a message
            // stops at tag 17; for example, a prior video_gop of 60 stays 60.
            cursor_type = _is.Read(cursor_type, 18, false);
            video_gop = _is.Read(video_gop, 19, false);
        }
        
        /// <summary>
        /// Prints all twenty fields in tag order, each labelled with its property name.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(video_codec, "video_codec");
            _ds.Display(video_width, "video_width");
            _ds.Display(video_height, "video_height");
            _ds.Display(video_fps, "video_fps");
            _ds.Display(video_bitrate, "video_bitrate");
            _ds.Display(audio_codec, "audio_codec");
            _ds.Display(audio_sampleFormat, "audio_sampleFormat");
            _ds.Display(audio_sampleRate, "audio_sampleRate");
            _ds.Display(audio_channels, "audio_channels");
            _ds.Display(audio_sampleBits, "audio_sampleBits");
            _ds.Display(audio_channelLayout, "audio_channelLayout");
            _ds.Display(audio_audio_bitrate, "audio_audio_bitrate");
            _ds.Display(audio_framesize, "audio_framesize");
            _ds.Display(audio_compressLevel, "audio_compressLevel");
            _ds.Display(audio_vbr, "audio_vbr");
            _ds.Display(audio_timePerEncodedFrame, "audio_timePerEncodedFrame");
            _ds.Display(audio_complexity, "audio_complexity");
            _ds.Display(audio_profile, "audio_profile");
            _ds.Display(cursor_type, "cursor_type");
            _ds.Display(video_gop, "video_gop");
        }
    }
}
