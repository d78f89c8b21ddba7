/*
 * Blocking POST helper that sends the body as UTF-8 text over one shared HttpClient with a
 * 10-second timeout.
 */
using System;
using System.Net.Http;
using System.Text;
using ZenterixFX.Log;

namespace CP.MainFrame.Utility
{
    internal static class HttpClientManager
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// 同步POST, 返回应答内容, 失败返回空串
        /// </summary>
        public static string HttpPost(string url, string body)
        {
            try
            {
                // A null body is sent as empty; the reply body is returned for any status code,
                // and an exception is logged and returns "", which looks the same as an empty
                // reply.
                var rsp = _client.PostAsync(url, new StringContent(body ?? "", Encoding.UTF8)).GetAwaiter().GetResult();
                return rsp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Logging.Impl.Exception($"http post {url} failed: {e.Message}");
                return "";
            }
        }
    }
}
