namespace ZENTERIX
{
    /// <summary>
    /// 公共事件类型
    /// </summary>
	public enum CommonEventType
    {
        CommonEvent_OpenUrl, //打开URL，param：要打开的url
    }
}
