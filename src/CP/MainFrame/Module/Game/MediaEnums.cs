/*
 * Lists the AAC profiles, audio codecs, audio sample formats and video codecs of the media stream
 * as fixed numeric values. The numbers are explicit and not sequential, so keep them unchanged
 * when adding or reordering members.
 */
namespace CP.MainFrame.Module.Game
{
    internal enum AACProfile
    {
        MPEG2_AAC_LC = 1,
        MPEG2_AAC_MAIN = 2,
        MPEG2_AAC_SSR = 3,
        MPEG4_AAC_LC = 4,
        MPEG4_AAC_MAIN = 5,
        MPEG4_AAC_SSR = 6,
        MPEG4_AAC_LTP = 7,
        MPEG4_AAC_LD = 8,
        MPEG4_AAC_HE = 9,
        MPEG4_AAC_ELD = 10,
    }

    internal enum AudioCodec
    {
        MP3 = 86017,
        AAC = 86018,
        FlAC = 86028,
        SPEEX = 86052,
        OPUS = 1330664787,
    }

    internal enum AudioSampleFormat
    {
        NONE = -1,
        U8 = 1,
        S16 = 2,
        S32 = 3,
        FLT = 4,
        DBL = 5,
        U8P = 6,
        S16P = 7,
        S32P = 8,
        FLTP = 9,
        DBLP = 10,
        NB = 11,
    }

    internal enum VideoCodec
    {
        H264 = 28,
        H265 = 174,
    }
}
