namespace ZENTERIX
{
    // 云端公共事件, 同 CommonEventType
    public enum GameCommonEventId
    {
        OpenUri = 0,                              // 打开URL, content: 要打开的url
    }
}
