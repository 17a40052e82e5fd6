/*
 * Checks that ComputePassword salts each hash, because two hashes of the same password differ, and
 * that VerifyPassword accepts the hash only for the exact, case-sensitive password.
 */
using CN.COM.Obnovo.DataBase.Common;
using Xunit;

namespace UltraCheque.Tests
{
    public class DataProtectionTests
    {
        [Fact]
        public void SaltedHashVerifiesItsOwnPasswordOnly()
        {
            string hash = DataProtection.ComputePassword("secret", null, null);
            Assert.NotEqual(hash, DataProtection.ComputePassword("secret", null, null));
            Assert.True(DataProtection.VerifyPassword("secret", null, hash));
            Assert.False(DataProtection.VerifyPassword("Secret", null, hash));
        }
    }
}
