/*
 * Enum values are numbered implicitly from zero: Dev 0, Test 1, Product 2.
 */
namespace ZENTERIX
{
    // 云端服务器环境
    public enum CloudGameEnv
    {
        Dev = 0,                                  // 开发
        Test,                                     // 测试
        Product                                   // 正式
    }
}
