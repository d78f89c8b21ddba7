/*
 * Lazily created singleton that holds the user's info, the app version and a device ID; UserId
 * combines them into the identity object sent with requests such as the game-info query.
 */
using System;
using System.IO;
using System.Reflection;
using CP.MsgMgr.Model;

namespace CP.MsgMgr
{
    /// <summary>
    /// 当前用户与设备信息
    /// </summary>
    public class CenterInfo
    {
        private static readonly Lazy<CenterInfo> _lazy = new Lazy<CenterInfo>(() => new CenterInfo());

        public static CenterInfo Instance => _lazy.Value;

        public UserInfo UserInfo { get; } = new UserInfo();

        /// <summary>
        /// Falls back to the executing assembly when there is no entry assembly; a missing version
        /// gives "".
        /// </summary>
        public string sAppVersion { get; } = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString() ?? "";

        /// <summary>
        /// 设备ID, 首次使用时生成并保存
        /// </summary>
        public string sGuid { get; private set; } = "";

        private CenterInfo()
        {
        }

        public void InitGuid()
        {
            // The ID is kept under the roaming application data folder, and an empty or missing
            // file leads to a new 32-hex-digit ID that is saved. If any file step throws, a fresh
            // ID is used for this run only.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CloudGame", "guid");
            try
            {
                if (File.Exists(path))
                {
                    sGuid = File.ReadAllText(path).Trim();
                }
                if (string.IsNullOrEmpty(sGuid))
                {
                    sGuid = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, sGuid);
                }
            }
            catch (Exception)
            {
                sGuid = Guid.NewGuid().ToString("N");
            }
        }

        public ZENTERIX.UserId UserId(bool bFull = false)
        {
            return new ZENTERIX.UserId()
            {
                lUid = UserInfo.lCurUid,
                sGuid = sGuid,
                sZenteRixUA = "pc_hycgpc&" + sAppVersion,
            };
        }
    }
}
