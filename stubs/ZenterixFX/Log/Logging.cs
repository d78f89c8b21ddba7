// Stand-in for the ZenterixFX framework's logger: dated lines in a file under the user's application-data folder.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace ZenterixFX.Log
{
    public class Logging
    {
        public static Logging Impl { get; } = new Logging();

        private readonly object _lock = new object();
        private readonly string _file;

        private Logging()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CloudGame", "log");
            _file = Path.Combine(dir, $"CloudGame_{DateTime.Now:yyyyMMdd_HHmmss}_{Environment.ProcessId}.log");
            try { Directory.CreateDirectory(dir); } catch (Exception) { }
        }

        public void Info(string msg) => Write("INFO", msg);
        public void Error(string msg) => Write("ERROR", msg);
        public void Debug(string msg) => Write("DEBUG", msg);
        public void Exception(string msg, Exception ex = null) => Write("EXCEPTION", ex == null ? msg : msg + " " + ex);

        /// <summary>Posts the current log file to the feedback service under the feedback id.</summary>
        public void UploadAllLog(string fbId)
        {
            try
            {
                string text;
                lock (_lock)
                    text = File.Exists(_file) ? File.ReadAllText(_file) : "";
                using (var http = new HttpClient())
                using (var req = new HttpRequestMessage(HttpMethod.Post, "http://feedback.example/uploadLog?fbId=" + Uri.EscapeDataString(fbId ?? "")))
                {
                    req.Content = new StringContent(text, Encoding.UTF8, "text/plain");
                    using (var rsp = http.Send(req))
                        Info($"UploadAllLog fbId={fbId} status={(int)rsp.StatusCode}");
                }
            }
            catch (Exception e)
            {
                Error($"UploadAllLog fbId={fbId} failed: {e.Message}");
            }
        }

        private void Write(string level, string msg)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] [{Thread.CurrentThread.ManagedThreadId}] {msg}{Environment.NewLine}";
            lock (_lock)
            {
                try { File.AppendAllText(_file, line); } catch (Exception) { }
            }
        }
    }
}
