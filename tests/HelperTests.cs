/*
 * Checks the Helper ciphers inside a Device scope. A text enciphered with one key comes back with
 * that key and not with another. A block turned by DecryptWithOKey returns through
 * EncryptWithOKey, gives the same result again within one Device, and gives a different result
 * under a new Device.
 */
using System.Runtime.InteropServices;
using SYRIVO.securKEY.Classes;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void EncWithKeyRoundTripsThroughTheDevice()
        {
            using (new Device())
            {
                string key = "00112233445566778899AABBCCDDEEFF";
                string text = "serial;;;question;;;answer hash that spans blocks";
                string enc = Helper.EncWithKey(text, key);
                // The 49-character text is expected to come out as 64 * 2 = 128 characters, so the
                // output length does not follow the input length.
                Assert.Equal(64 * 2, enc.Length);
                // Decryption can return more than the text, so only the part before the first
                // "###" is compared.
                Assert.Equal(text, Helper.DecWithKey(enc, key).Split(new[] { "###" }, System.StringSplitOptions.None)[0]);
                Assert.NotEqual(text, Helper.DecWithKey(enc, "FFEEDDCCBBAA99887766554433221100").Split(new[] { "###" }, System.StringSplitOptions.None)[0]);
            }
        }

        [Fact]
        public void MemoryKeyRoundTripsAndDiffersBetweenDevices()
        {
            // The block is built once, outside any Device, so both Device scopes turn exactly the
            // same input.
            string block = Marshal.PtrToStringAnsi(Oky.OD_StrToHex("0123456789ABCDEF"));
            string first;
            using (new Device())
            {
                Assert.Equal("0123456789ABCDEF", Helper.EncryptWithOKey(Helper.DecryptWithOKey(block)));
                first = Helper.DecryptWithOKey(block);
                Assert.Equal(first, Helper.DecryptWithOKey(block));
            }
            // A fresh Device must give a different result for the same block, so the key used
            // depends on the Device and not only on the input.
            using (new Device())
                Assert.NotEqual(first, Helper.DecryptWithOKey(block));
        }
    }
}
