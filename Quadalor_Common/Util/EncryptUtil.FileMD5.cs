using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Quadalor_Common.Util
{
    public static partial class EncryptUtil
    {
        /// <summary>
        /// The MD5 of a file's content as lower-case hex, which identifies a saved document's history.
        /// </summary>
        public static string GetFileMD5(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }
    }
}
