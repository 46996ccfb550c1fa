using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Quadalor_Common.Util
{
    public static class EncryptUtil
    {
        /// <summary>
        /// The 128-bit hash of the text (UTF-8), as 32 lower-case hex digits; names cache folders and
        /// error codes.
        /// </summary>
        public static string Sha128(string text)
        {
            return Sha128(Encoding.UTF8.GetBytes(text ?? ""));
        }

        public static string Sha128(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(bytes).Select(x => x.ToString("x2")));
            }
        }
    }
}
