// Stand-in for the ZenterixFX framework's telemetry reporting: the telemetry servers are outside, so each report becomes a log line.
using System;
using System.Collections.Generic;
using System.Text.Json;
using ZenterixFX.Log;

namespace ZenterixFX.Report
{
    public static class ReportProxy
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static void HiiseeStartUp(long uid) => Send("HiiseeStartUp", new { uid });

        public static void HiiseeEndUp() => Send("HiiseeEndUp", null);

        /// <summary>Records one report (name and data as JSON) in the log.</summary>
        public static void Send(string name, object data)
        {
            string json;
            try { json = JsonSerializer.Serialize(data, data?.GetType() ?? typeof(object), Options); }
            catch (Exception e) { json = $"\"{data}\" ({e.Message})"; }
            Logging.Impl.Info($"[Report] {name} {json}");
        }
    }

    public class RealTimeQuotaReportMultipleDimAndFiled
    {
        public string sReportType;
        public string sReportModule;
        public Dictionary<string, string> DimsKeyValue;
    }

    public static class QuotaReportProxy
    {
        public static void RealTimeMultipleDimAndFiledReport(RealTimeQuotaReportMultipleDimAndFiled report) => ReportProxy.Send("RealTimeMultipleDimAndFiled", report);
    }
}
