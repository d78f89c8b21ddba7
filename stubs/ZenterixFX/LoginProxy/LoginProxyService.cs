// Stand-in for the sign-in service's proxy: its app common data is a small JSON string holding the uid.
using System.Text.Json;

namespace ZenterixFX.LoginProxy
{
    public class LoginProxyService
    {
        public static LoginProxyService Instance { get; } = new LoginProxyService();

        public string GetAppCommonData(ulong uid) => JsonSerializer.Serialize(new { uid });
    }
}
