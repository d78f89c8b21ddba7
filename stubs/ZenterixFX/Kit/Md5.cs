// Stand-in for the ZenterixFX framework's MD5 helper: 32 lowercase hex characters.
using System;
using System.Security.Cryptography;
using System.Text;

namespace ZenterixFX.Kit
{
    public static class Md5
    {
        public static string GetStringMD5(string text) => GetBytesMD5(Encoding.UTF8.GetBytes(text));

        public static string GetBytesMD5(byte[] bytes) => Convert.ToHexStringLower(MD5.HashData(bytes));
    }
}
