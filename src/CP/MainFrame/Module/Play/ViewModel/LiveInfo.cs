/*
 * Groups a BeginLiveRsp and a GetLivingInfoRsp in one settable object; each property stays null
 * until a caller assigns it.
 */
using ZENTERIX;
using System.Text.Json;

namespace CP.MainFrame.Module.Play.ViewModel
{
    public class LiveInfo
    {
        /// <summary>
        /// 开播信息
        /// </summary>
        public BeginLiveRsp tBeginLiveRsp { get; set; }
        /// <summary>
        /// 当前推流状态
        /// </summary>
        public GetLivingInfoRsp tGetLiveInfoRsp { get; set; }
    }
}
