using System;
using System.Security.Cryptography;
using System.Text;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Password hashing of the site database (web_user.pwd_hash and answer_hash): the pages hand the DAL the HashText of a
    /// password or answer; the DAL stores a random salt followed by the PBKDF2 (HMAC-SHA256) of that hash with the salt.
    /// </summary>
    public static class SqlServerSecurityData
    {
        private const int SALT_LENGTH = 16;
        private const int KEY_LENGTH = 32;
        private const int ITERATIONS = 100000;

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

        /// <summary>
        /// What the site database stores for the hash: a new random salt and the key derived from the hash with it; null for null.
        /// </summary>
        internal static byte[] StoredHash(byte[] hash)
        {
            if (hash == null)
            {
                return null;
            }
            byte[] salt = new byte[SALT_LENGTH];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            byte[] stored = new byte[SALT_LENGTH + KEY_LENGTH];
            salt.CopyTo(stored, 0);
            derive(hash, salt).CopyTo(stored, SALT_LENGTH);
            return stored;
        }

        /// <summary>
        /// Whether the value the site database stores (null: none) is that of the hash.
        /// </summary>
        internal static bool MatchesStoredHash(byte[] stored, byte[] hash)
        {
            if (stored == null)
            {
                return false;
            }
            if (stored.Length != SALT_LENGTH + KEY_LENGTH)
            {
                // Stored before the salted form: the hash itself.
                return stored.Length == hash.Length && sameBytes(stored, 0, hash);
            }
            byte[] salt = new byte[SALT_LENGTH];
            Array.Copy(stored, salt, SALT_LENGTH);
            return sameBytes(stored, SALT_LENGTH, derive(hash, salt));
        }

        private static byte[] derive(byte[] hash, byte[] salt)
        {
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(hash, salt, ITERATIONS, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(KEY_LENGTH);
            }
        }

        // Whether the bytes from offset on are value's, compared in a time that does not depend on where they differ.
        private static bool sameBytes(byte[] bytes, int offset, byte[] value)
        {
            int difference = 0;
            for (int i = 0; i < value.Length; i++)
            {
                difference |= bytes[offset + i] ^ value[i];
            }
            return difference == 0;
        }
    }
}
