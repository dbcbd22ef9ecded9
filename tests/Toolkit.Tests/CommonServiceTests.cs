/*
 * Checks the static helpers of CommonService and the timestamp conversions of TimeService against
 * fixed expected values. Each fact calls the helpers directly with literal input. Two facts change
 * process-wide state, an app setting and the TZ variable, and put it back in a finally block so
 * later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Toolkit.Common;
using Toolkit.Timing;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The facts here share no fields and each builds its own input, so they can run in any order.
    /// </summary>
    public class CommonServiceTests
    {
        [Fact]
        public void Hashes_match_known_digests()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", CommonService.SHA256("abc"));
            Assert.Equal("f7bc83f430538424b13298e6aa6fb143ef4d59a14946175997479dbc2d1a3cd8", CommonService.HmacSHA256("The quick brown fox jumps over the lazy dog", "key"));
            // This is the same MAC as the hex line above, written in Base64: 32 bytes give 44
            // characters, ending in one '=' of padding.
            Assert.Equal("97yD9DBThCSxMpjmqm+xQ+9NWaFJRhdZl0edvC0aPNg=", CommonService.HmacSHA256Base64("The quick brown fox jumps over the lazy dog", "key"));
            // A null secret is an empty key.
            Assert.Equal(CommonService.HmacSHA256("m", ""), CommonService.HmacSHA256("m", null));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CommonService.GetMD5WithString("abc"));
            // The byte overload only hex-encodes, two lowercase digits per byte, with no hashing,
            // so two bytes give four characters.
            Assert.Equal("0fa0", CommonService.GetMD5WithString(new byte[] { 0x0f, 0xa0 }));
            var stream = new MemoryStream(Encoding.ASCII.GetBytes("xabc"));
            // Hashing starts at the stream's current position. Skipping the leading x makes this
            // the digest of "abc", the same as the string case above.
            stream.Position = 1;
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CommonService.GetMD5ByHashAlgorithm(stream));
            // The first four hex characters of the MD5, "9001", read as a little-endian int.
            Assert.Equal(0x31303039, CommonService.ConvertToIntFromString("abc"));
        }

        [Fact]
        public void Base64_uses_the_named_encoding()
        {
            // gb2312 stores the character in two bytes, which Base64 writes as four characters
            // ending in one '='. UTF-8 below needs three bytes and so has no padding.
            Assert.Equal("1tA=", CommonService.EncodeBase64("gb2312", "中"));
            Assert.Equal("中", CommonService.DecodeBase64("gb2312", "1tA="));
            Assert.Equal("5Lit", CommonService.EncodeBase64("utf-8", "中"));
            // Bad Base64 text is not caught, so the FormatException reaches the caller.
            Assert.Throws<FormatException>(() => CommonService.DecodeBase64("utf-8", "not base64!"));
        }

        [Fact]
        public void Small_helpers_follow_their_rules()
        {
            // The first signed decimal in the text wins, here -12.5, and the later 3 is ignored.
            // Text with no number gives 0.
            Assert.Equal(-12.5, CommonService.GetNumber("abc-12.5kg 3"));
            Assert.Equal(0, CommonService.GetNumber("none"));
            // Spaces, hyphens, both quote marks, backslashes and the &quot; entity are removed
            // wherever they stand, leaving abc.
            Assert.Equal("abc", CommonService.TrimSpecialString(" -'\"ab&quot;c\\ "));
            // Matches are counted without overlap, so "aa" fits twice in "aaaa", not three times.
            Assert.Equal(2, CommonService.SubstringCount("aaaa", "aa"));
            Assert.Equal(0, CommonService.SubstringCount("abc", "x"));
            // Only whole numbers pass, with an optional minus sign; a decimal point fails.
            Assert.True(CommonService.IsNumeric("-12"));
            Assert.False(CommonService.IsNumeric("1.5"));
            Assert.Equal("RM", CommonService.GetCurrencySymbol("MYR"));
            Assert.Equal("¥", CommonService.GetCurrencySymbol("RMB"));
            // A null code falls through to the ฿ default.
            Assert.Equal("฿", CommonService.GetCurrencySymbol(null));
            var list = Enumerable.Range(1, 20).ToList();
            // The shuffle returns a new list. The input keeps its order, and sorting the result
            // gives back the same twenty numbers.
            var shuffled = CommonService.RandomSortList(list);
            Assert.Equal(Enumerable.Range(1, 20), list);
            Assert.Equal(list, shuffled.OrderBy(n => n));
            var dictionary = CommonService.JsonToDictionary("{\"a\":1,\"b\":\"x\"}");
            Assert.Equal(1, dictionary["a"]);
            Assert.Equal("x", dictionary["b"]);
            // Text that isn't valid JSON gives null instead of an exception.
            Assert.Null(CommonService.JsonToDictionary("{broken"));
        }

        [Fact]
        public void Sku_round_trips_for_each_scheme()
        {
            // The middle part is the last three digits of the shop id, as in the EncodeSku cases
            // below. decryptSKU reverses it given the same user and shop.
            Assert.Equal("32_456_AAB", CommonService.encryptSKU("1", "123456", "AB12"));
            Assert.Equal("AB12", CommonService.decryptSKU("1", "123456", "32_456_AAB"));
            // When a scheme is given, decryptSKU must be called with the same one to get the text
            // back.
            Assert.Equal("145_4_B23", CommonService.encryptSKU("1", "100", "123.45", "B"));
            Assert.Equal("123.45", CommonService.decryptSKU("1", "100", "145_4_B23", "B"));
            // Text that isn't in an encoded form comes back unchanged.
            Assert.Equal("123456.78", CommonService.decryptSKU("7", "4321", "123456.78", "B"));
            // Each user runs through every scheme, so decryptSKU must tell the schemes apart from
            // the text alone.
            foreach (var user in new[] { "12", "13" })
            {
                var scrambled = CommonService.encryptSKU2(user, "9876543", "12345678");
                // The encryptSKU2 form is the one that carries a colon.
                Assert.Contains(":", scrambled);
                Assert.Equal("12345678", CommonService.decryptSKU(user, "9876543", scrambled));
                // The same old-style output must decode through both decryptSKU and
                // decryptSKUOldByHobby.
                foreach (var other in new[] { CommonService.encryptSKU3(user, "9876543", "ABCDEFG"), CommonService.encryptSKUOld(user, "9876543", "ABCDEFG") })
                {
                    Assert.Equal("ABCDEFG", CommonService.decryptSKU(user, "9876543", other));
                    Assert.Equal("ABCDEFG", CommonService.decryptSKUOldByHobby(user, "9876543", other));
                }
            }
        }

        [Fact]
        public void Sku_rules_shift_digits_split_by_shop_and_strip_prefixes()
        {
            // 9 wraps to 0; shop 123456 % 6 is 0, raised to a split after two characters.
            Assert.Equal("A_456_A01", CommonService.EncodeSku("123456", "90A", "A"));
            // Trace: 90A shifts to 01A and splits into 01 and A. The reversed rest A comes first,
            // then 456, then the prefix A joined to 01. In the next case ABCDEFG splits into ABCDE
            // and FG, giving GF, 461 and AABCDE. Decoding undoes these steps using the shop id.
            Assert.Equal("90A", CommonService.DecodeSku("A_456_A01", "123456"));
            // shop 123461 % 6 is 5: five characters before the split, the rest reversed.
            Assert.Equal("GF_461_AABCDE", CommonService.EncodeSku("123461", "ABCDEFG", "A"));
            // decryptSKU removes this prefix, in both casings shown, before decoding.
            Assert.Equal("AB12", CommonService.decryptSKU("1", "123456", "Flx_32_456_AAB"));
            Assert.Equal("AB12", CommonService.decryptSKU("1", "123456", "flx_32_456_AAB"));
            // The old rules strip the prefix in any casing.
            Assert.Equal("12345678", CommonService.decryptSKUByBravelix("12", "9876543", "fLX_" + CommonService.encryptSKU2("12", "9876543", "12345678")));
            // What can't be read comes back as it was given.
            Assert.Equal("abc", CommonService.DecodeShopeeSku("100", "abc"));
            // Underscores alone don't make an encoded value, so this one is returned as given.
            Assert.Equal("a_b", CommonService.decryptSKU("1", "123456", "a_b"));
        }

        [Fact]
        public void Use_old_is_off_unless_the_setting_says_so()
        {
            // use_old tries users 1001000 to 1001999 for user 1001, so this one is found first.
            var scrambled = CommonService.encryptSKU2("1001000", "9876543", "12345678");
            try
            {
                // With the setting absent, the search is off and the output differs from the
                // original.
                Support.SetAppSetting("use_old", null);
                Assert.NotEqual("12345678", CommonService.decryptSKUByBravelix("1001", "9876543", scrambled));
                // The spaces around the value show that the setting is trimmed before it is
                // compared.
                Support.SetAppSetting("use_old", " auto ");
                Assert.Equal("12345678", CommonService.decryptSKUByBravelix("1001", "9876543", scrambled));
            }
            finally
            {
                // Clearing the setting again keeps it from leaking into other tests that decode
                // SKUs.
                Support.SetAppSetting("use_old", null);
            }
        }

        [Fact]
        public void Url_round_trips_with_non_ascii_text()
        {
            foreach (var url in new[] { "https://x.com/a?b=1", "http://例子.cn/商品?名=值" })
            {
                // The host text must not show in the encoded form, which ends with
                // ConfusionCodePost. Decoding gives the exact input back, non-ASCII characters
                // included.
                var hidden = CommonService.EncodeUrl(url);
                Assert.DoesNotContain("x.com", hidden);
                Assert.EndsWith(CommonService.ConfusionCodePost, hidden);
                Assert.Equal(url, CommonService.DecodeUrl(hidden));
            }
        }

        [Fact]
        public void Unix_timestamps_count_from_the_epoch()
        {
            // A server on Pacific time: 2024-07-02 00:00 UTC is 17:00 daylight time the day before.
            var zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // Clearing the cached zone data makes the new TZ value take effect for local
                // conversions in this process.
                Environment.SetEnvironmentVariable("TZ", "Pacific Standard Time");
                TimeZoneInfo.ClearCachedData();
                var local = new DateTime(2024, 7, 1, 17, 0, 0);
                // 17:00 local plus the seven-hour daylight offset is midnight UTC the next day,
                // which is 1719878400 seconds. The Long variant returns milliseconds, that value
                // times 1000.
                Assert.Equal(1719878400, CommonService.GetUnixSecondStampInt(local));
                Assert.Equal(1719878400000, CommonService.GetUnixSecondStampLong(local));
                // Each reverse conversion must give back the same local wall time for the same
                // instant.
                Assert.Equal(local, TimeService.GetLocalServerDateFromTimestampSecond(1719878400));
                Assert.Equal(local, TimeService.GetDateFromTimestampSecond(1719878400));
                Assert.Equal(local, TimeService.GetDateFromTimestamp(1719878400000));
                Assert.Equal(local, TimeService.GetDateTime(1719878400));
                Assert.Equal(1719878400, TimeService.GetTimestampSecondFromLocalDate(local));
                Assert.Equal(1719878400000, TimeService.GetTimestampFromLocalDate(local));
                // The Thailand conversion adds seven hours to UTC midnight, giving 07:00, whatever
                // the server's zone.
                Assert.Equal(new DateTime(2024, 7, 2, 7, 0, 0), TimeService.GetThailandDateFromTimestampSecond(1719878400));
            }
            finally
            {
                // Restoring the variable and clearing the cache again puts back the machine's own
                // zone for other tests.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
