namespace ZENTERIX
{
    // Taf 接口返回码
    public enum TafResult
    {
        TAF_CGAME_ERR_ENTER_FAIL = 905,           // 进入排队失败
    }
}
