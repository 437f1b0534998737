/*
 * Builds a key string from six sections, each chosen by one boolean flag in ComputeKey. When a
 * flag is set, the section hashes a value read by one of the class's Read methods with MD5 and
 * appends bytes 3 and 11. When a flag is cleared, the section hashes the key built so far and
 * appends two other bytes. The byte formats and separators come from StringTable lookups, so the
 * exact layout of the output depends on that table.
 */
namespace App.Licensing
{
    using System.ComponentModel;
    using System.Management;
    using System.Security.Cryptography;
    using System.Text;

    internal partial class CipherLicenseProvider : LicenseProvider
    {
        #region Methods

        /// <summary>
        /// The flags are applied in the order t, e, q, r, s, u, not in parameter order. Each chosen
        /// byte is rendered with byte.ToString and a looked-up format. The first five sections also
        /// append a separator; the last one does not.
        /// </summary>
        internal static string ComputeKey(bool e, bool q, bool r, bool s, bool t, bool u)
        {
            // The whole build runs under a lock on CachedInstance, so concurrent calls run one at
            // a time.
            lock (CachedInstance)
            {
                string info = "";
                // A single MD5 instance is reused for all six hashes.
                var md5 = new MD5CryptoServiceProvider();
                if (t)
                {
                    // Strings are encoded as UTF-16 through Encoding.Unicode before hashing, so
                    // the digest depends on that encoding. MD5 always yields 16 bytes, so indexes
                    // 0 to 15 are valid.
                    byte[] buff1 = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadBoardIdentity()));
                    info = buff1[3].ToString(StringTable.StringLookup.GetString(16638));
                    info += buff1[11].ToString(StringTable.StringLookup.GetString(16646)) + StringTable.StringLookup.GetString(16654);
                }
                else
                {
                    // With t cleared, info starts from a fixed looked-up string, so later fallback
                    // sections hash that string instead of a read value.
                    info = StringTable.StringLookup.GetString(16660);
                }
                if (e)
                {
                    byte[] buff2 = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadSerialNumber()));
                    info += buff2[3].ToString(StringTable.StringLookup.GetString(16674));
                    info += buff2[11].ToString(StringTable.StringLookup.GetString(16682)) + StringTable.StringLookup.GetString(16690);
                }
                else
                {
                    // Hashing the partial key links this section to everything before it. For
                    // example, with t and e both cleared, bytes 6 and 7 come from the hash of the
                    // fixed start string alone.
                    byte[] buff2 = md5.ComputeHash(Encoding.Unicode.GetBytes(info));
                    info += buff2[6].ToString(StringTable.StringLookup.GetString(16696));
                    info += buff2[7].ToString(StringTable.StringLookup.GetString(16704)) + StringTable.StringLookup.GetString(16712);
                }
                if (q)
                {
                    byte[] buff3 = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadProcessorId()));
                    info += buff3[3].ToString(StringTable.StringLookup.GetString(16718));
                    info += buff3[11].ToString(StringTable.StringLookup.GetString(16726)) + StringTable.StringLookup.GetString(16734);
                }
                else
                {
                    // Each fallback takes different byte positions from the hash of a longer
                    // partial key: 15 and 7 here, then 2 and 14, then 1 and 9, then 6 and 8.
                    byte[] buff3 = md5.ComputeHash(Encoding.Unicode.GetBytes(info));
                    info += buff3[15].ToString(StringTable.StringLookup.GetString(16740));
                    info += buff3[7].ToString(StringTable.StringLookup.GetString(16748)) + StringTable.StringLookup.GetString(16756);
                }
                if (r)
                {
                    byte[] buff4 = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadProductIdentity()));
                    info += buff4[3].ToString(StringTable.StringLookup.GetString(16762));
                    info += buff4[11].ToString(StringTable.StringLookup.GetString(16770)) + StringTable.StringLookup.GetString(16778);
                }
                else
                {
                    byte[] buff4 = md5.ComputeHash(Encoding.Unicode.GetBytes(info));
                    info += buff4[2].ToString(StringTable.StringLookup.GetString(16784));
                    info += buff4[14].ToString(StringTable.StringLookup.GetString(16792)) + StringTable.StringLookup.GetString(16800);
                }
                if (s)
                {
                    byte[] buff5 = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadDriveSerial()));
                    info += buff5[3].ToString(StringTable.StringLookup.GetString(16806));
                    info += buff5[11].ToString(StringTable.StringLookup.GetString(16814)) + StringTable.StringLookup.GetString(16822);
                }
                else
                {
                    byte[] buff5 = md5.ComputeHash(Encoding.Unicode.GetBytes(info));
                    info += buff5[1].ToString(StringTable.StringLookup.GetString(16828));
                    info += buff5[9].ToString(StringTable.StringLookup.GetString(16836)) + StringTable.StringLookup.GetString(16844);
                }
                if (u)
                {
                    byte[] buff6 = md5.ComputeHash(Encoding.Unicode.GetBytes(ReadSerialOnce()));
                    info += buff6[3].ToString(StringTable.StringLookup.GetString(16850));
                    // The final section adds no separator, so the key always ends on a formatted
                    // byte.
                    info += buff6[11].ToString(StringTable.StringLookup.GetString(16858));
                }
                else
                {
                    byte[] buff6 = md5.ComputeHash(Encoding.Unicode.GetBytes(info));
                    info += buff6[6].ToString(StringTable.StringLookup.GetString(16866));
                    info += buff6[8].ToString(StringTable.StringLookup.GetString(16874));
                }
                return info;
            }
        }

        #endregion
    }
}
