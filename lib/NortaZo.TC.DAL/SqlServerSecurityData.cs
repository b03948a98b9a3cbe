using System.Security.Cryptography;
using System.Text;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Password hashing of the site database (web_user.pwd_hash).
    /// </summary>
    public static class SqlServerSecurityData
    {
        /// <summary>
        /// The SHA-256 hash of the text's UTF-8 bytes.
        /// </summary>
        public static byte[] HashText(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }
    }
}
