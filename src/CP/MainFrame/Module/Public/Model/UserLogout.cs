namespace CP.MainFrame.Module.Public.Model
{
    /// <summary>
    /// 用户登出,通知到其他地方去
    /// </summary>
    class UserLogout
    {
    }
}
