namespace ZENTERIX
{
    // Taf 请求结果
    public enum TafResponseRet
    {
        TAFSUCCESS = 0,                           // 成功
    }
}
