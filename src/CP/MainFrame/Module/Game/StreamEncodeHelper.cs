/*
 * Builds fixed audio and video encoding settings for a cloud game stream, with the GOP value taken
 * from a remote dynamic config. The config fetch runs on a thread-pool task and the caller blocks
 * until it completes, falling back to a GOP of 0 on any failure.
 */
using CP.MsgMgr.Utility;
using ZenterixFX.Log;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace CP.MainFrame.Module.Game
{
    /// <summary>
    /// Deserialised from the dynamic_gop config value; enable_gop is kept as a string and parsed
    /// later.
    /// </summary>
    public class GopConfig
    {
        public string enable_gop { get; set; } = "";
    }

    //构建编码参数
    internal class StreamEncodeHelper
    {
        //获取编码参数
        public static ZENTERIX.CloudGameAVCodec CreateAVCodec(bool use_opus_audio = false, int vb = 10_000_000, int cur_type=2)
        {
            int gop = 0;
            try {
                //获取云端GOP编码参数
                var gopConfig = new TaskCompletionSource<GopConfig>();
                // Every path in this task sets a result on gopConfig, so the synchronous wait
                // below ends once the fetch returns or throws.
                var _ = Task.Run(async () => {
                    try
                    {
                        var config_items = new List<Tuple<string, string>>()
                        {
                            Tuple.Create("YowaGOP","1"),
                        };
                        var dynamic_params = await DynamicService.FetchDynamicConfigAsync(config_items, 3000);
                        // A missing response or missing dynamic_gop key yields an empty
                        // enable_gop, which fails to parse and leaves gop at 0.
                        if (dynamic_params == null || !dynamic_params.ContainsKey("dynamic_gop")) {
                            gopConfig.SetResult(new GopConfig());
                            return;
                        }
                        GopConfig conf = JsonSerializer.Deserialize<GopConfig>(dynamic_params["dynamic_gop"]);
                        gopConfig.SetResult(conf);
                    }
                    catch (Exception e)
                    {
                        Logging.Impl.Exception(e.Message);
                        gopConfig.TrySetResult(new GopConfig());
                    }
                });

                int ret = 0;
                // Any non-zero integer sets gop to Int32.MaxValue: "1" gives MaxValue, while "0"
                // or an unparsable string keeps 0. A null deserialised config throws on
                // .enable_gop and is caught below, also keeping 0.
                if(Int32.TryParse(gopConfig.Task.GetAwaiter().GetResult().enable_gop, out ret)) {
                    if(ret!=0) {
                        gop = Int32.MaxValue;
                    }
                }
            } catch (Exception e) {
                Logging.Impl.Exception(e.Message);
            }

            // Only bitrate, audio codec and cursor type vary with the arguments; the defaults give
            // a bitrate of 10,000,000, AAC audio and cursor type 2.
            return new ZENTERIX.CloudGameAVCodec()
            {
                video_codec = (int)VideoCodec.H264,
                video_width = 1920,
                video_height = 1080,
                video_fps = 60,
                video_bitrate = vb,
                audio_codec = use_opus_audio ? (int)AudioCodec.OPUS : (int)AudioCodec.AAC,
                audio_sampleFormat = (int)AudioSampleFormat.S16,
                audio_sampleBits = 16,
                audio_channelLayout = 3,
                audio_sampleRate = 44100,
                audio_channels = 2,
                audio_audio_bitrate = 128000,
                audio_framesize = 0,
                audio_compressLevel = 0,
                audio_vbr = 0,
                audio_timePerEncodedFrame = 0,
                audio_complexity = 0,
                audio_profile = (int)AACProfile.MPEG4_AAC_LC,
                cursor_type = cur_type,
                video_gop = gop
            };
        }
        
    }
}
