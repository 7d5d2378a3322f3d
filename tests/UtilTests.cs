/*
 * Checks that SerialHelper refuses made-up serial numbers and activation codes, and that
 * Cryptography's string encryption round-trips with the same key and throws with a different one.
 */
using System;
using System.Security.Cryptography;
using Lorlevex.Ixrivo.Framework.Util;
using Xunit;

namespace Lorlevex.TeDy.Tests
{
    public class UtilTests
    {
        [Fact]
        public void RefusesMadeUpSerialAndActivationCode()
        {
            Assert.False(SerialHelper.VerifySerialNumber("ABCDEFGHIJKLMNOPQRST", "user", "user@example.org", "org", "post", "phone", DateTime.Today.AddDays(30)));
            // A five-character serial must be refused as well as the twenty-character one above.
            Assert.False(SerialHelper.VerifySerialNumber("SHORT", "user", "e", "o", "p", "t", DateTime.Today));
            Assert.False(SerialHelper.VerifyActivationCode("ABCD", "ABCDEFGHIJKLMNOPQRST"));
            // The code is bound to this machine's disk id, read through WMI: Mono's System.Management
            // has none, so there the check stops with an exception and never accepts.
            bool accepted;
            // A NotImplementedException counts as a refusal, so the same assertion holds on every
            // runtime.
            try { accepted = SerialHelper.VerifyActivationCode("ABCDEFGHIJKLMNOPQRST", "ABCDEFGHIJKLMNOPQRST"); }
            catch (NotImplementedException) { accepted = false; }
            Assert.False(accepted);
        }

        [Fact]
        public void CryptographyRoundTripsAndRejectsAnotherKey()
        {
            var text = "<Data><Name>Проверка</Name></Data>";
            var secret = Cryptography.EncryptToString(text, "0A1B");
            Assert.NotEqual(text, secret);
            Assert.Equal(text, Cryptography.DecryptToString(secret, "0A1B"));
            // ThrowsAny also accepts any subclass of CryptographicException.
            Assert.ThrowsAny<CryptographicException>(() => Cryptography.DecryptToString(secret, "FFFF"));
        }
    }
}
