using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Meltalia.Tray.Utils.Hashing.Sha256
{
    /// <summary>
    /// Provides the ability to compute the sha256 hash of a given byte array.
    /// </summary>
    public static class Sha256Helper
    {
        /// <summary>
        /// Returns the sha256 hash of the given string.
        /// </summary>
        /// <param name="value">String to hash.</param>
        /// <returns>The sha256 representation of the given string.</returns>
        public static string Hash(string value)
        {
            var sb = new StringBuilder();

            using (var hash = SHA256.Create())
            {
                var enc = Encoding.UTF8;
                // Text is hashed as UTF-8 bytes. A null value throws from GetBytes.
                var result = hash.ComputeHash(enc.GetBytes(value));

                // x2 gives two lowercase hex digits per byte, padded with zero: byte 10 becomes
                // 0a. The 32-byte digest therefore becomes 64 characters.
                result.ForEach(b => sb.Append(b.ToString("x2")));
            }

            return sb.ToString();
        }

    }
}
