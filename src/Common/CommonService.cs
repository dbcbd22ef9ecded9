using Google.Cloud.Translation.V2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using RestSharp;
using System.Text.RegularExpressions;
using Toolkit.Log;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using Toolkit.Config;
using System.Web;

namespace Toolkit.Common
{
    /// <summary>
    /// Every member is static, so the class is used without instances and the URL prefix map is one
    /// dictionary shared by the whole process.
    /// </summary>
    public class CommonService
    {
        /// <summary>
        /// Default confusion string for EncodeUrl and DecodeUrl when none is passed. DecodeUrl
        /// drops as many leading characters as this value is long, so both sides must agree on it,
        /// or at least on its length, for earlier codes to decode.
        /// </summary>
        public static string ConfusionCodeManual { get; set; } = "CONFUSION_CODE_MANUAL";
        /// <summary>
        /// Appended after the outer Base64 by EncodeUrl; DecodeUrl cuts it off only when the code
        /// ends with it, and otherwise decodes the whole string.
        /// </summary>
        public static string ConfusionCodePost { get; set; } = "CONFUSION_CODE_POST";
        /// <summary>
        /// Backing store for MappingUrlPrefix; it is public, so entries added here directly are
        /// used by EncodeUrl and DecodeUrl as long as the dictionary is not empty.
        /// </summary>
        public static Dictionary<string, string> _MappingUrlPrefix;
        /// <summary>
        /// Built on first read with two scheme-to-token pairs. The setter ignores its value, so
        /// assigning this property changes nothing; edit the returned dictionary or
        /// _MappingUrlPrefix instead.
        /// </summary>
        public static Dictionary<string, string> MappingUrlPrefix { 
            get{
                // An empty dictionary counts as unbuilt, so clearing it brings back the two
                // default pairs on the next read.
                if (_MappingUrlPrefix == null || _MappingUrlPrefix.Count() == 0)
                {
                    _MappingUrlPrefix = new Dictionary<string, string>();
                    _MappingUrlPrefix.Add("https://", "xxx1");
                    _MappingUrlPrefix.Add("http://", "xxx2");
                }
                return _MappingUrlPrefix;
            }
            set { }
        }

        // 从字符串中获取数字
        public static double GetNumber(string str)
        {
            double val = 0;
            // The pattern takes an optional minus, digits and an optional fraction, and only the
            // first match is used. Example: "Size -12.5 cm, 3 pcs" gives -12.5, and ".5" gives 5
            // because a fraction needs digits before the dot.
            string[] t = (from Match m in Regex.Matches(str, @"-?[0-9]+(\.[0-9]+)?")
                          select m.Value).ToArray();
            if (t != null)
            {
                // With no match the array is empty, t[0] throws, and the empty catch leaves val at
                // 0, so text without digits returns 0. A null str throws from Regex.Matches before
                // this point.
                try
                {
                    val += double.Parse(t[0].ToString());
                }
                catch (Exception)
                {
                }
            }
            return val;
        }

        // json字符串转为Dictionary
        public static Dictionary<string, object> JsonToDictionary(String jsonData)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // Any failure, including malformed text, is logged through LogService and returned as
            // null, so callers must test for null rather than catch.
            try
            {
                return jsSerializer.Deserialize<Dictionary<string, object>>(jsonData);
            }
            catch (Exception ex)
            {
                LogService.LogText(ex.ToString());
                return null;
            }
        }

        public static string GetCurrencySymbol(string currency_code)
        {
            // Matching is exact and case-sensitive. CNY and RMB both give "¥", and any other code,
            // including null or lower-case "thb", falls to the default, which is the same symbol
            // as THB.
            switch (currency_code)
            {
                case "CNY":
                    return "¥";
                case "RMB":
                    return "¥";
                case "IDR":
                    return "Rp";
                case "MYR":
                    return "RM";
                case "PHP":
                    return "₱";
                case "SGD":
                    return "S$";
                case "THB":
                    return "฿";
                default:
                    return "฿";
            }
        }

        /// <summary>
        /// 清理首尾特殊字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string TrimSpecialString(string str)
        {
            char[] specials = { ' ', '-', '\'', '"', '\\' }; //定义一组需要删除的特殊字符 
            // Only the ends are trimmed, while "&quot;" is removed anywhere. A null string throws.
            str = str.Trim(specials);
            // Replacement runs after trimming, so specials exposed by removing an end "&quot;"
            // stay: "x &quot;" becomes "x " with its space. Example: "- 'A&quot;B' -" trims to
            // "A&quot;B" and returns "AB".
            str = str.Replace("&quot;","");
            return str;
        }

        /// <summary>
        /// 值类型：每次都生成一个新的数组，打乱数据
        /// 引用类型：会修改数组里面的子项数据
        /// </summary>
        /// <param name="ListT"></param>
        /// <returns></returns>
        public static List<T> RandomSortList<T>(List<T> ListT)
        {
            // A Guid hash seeds each Random instead of the clock-based default seed, so two calls
            // in quick succession are unlikely to share a sequence. The input list is left as it
            // was; the new list holds the same items, so reference-type items are shared, not
            // copied.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            List<T> newList = new List<T>();
            foreach (T item in ListT)
            {
                // Each item is inserted at a uniform position among Count + 1 slots, which gives
                // every order the same chance. Example with A, B, C: A goes to 0, B to 0 or 1, C
                // to 0, 1 or 2, so 1 × 2 × 3 = 6 equally likely outcomes, one per order.
                newList.Insert(random.Next(newList.Count + 1), item);
            }
            return newList;
        }

        /// <summary>
        /// sha256
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SHA256(string str)
        {
            // Hashes the UTF-8 bytes; BitConverter writes "AB-CD-..." pairs, so dashes are removed
            // and letters lowered, giving 64 lower-case hex characters. A null str throws.
            byte[] SHA256Data = Encoding.UTF8.GetBytes(str);
            SHA256Managed Sha256 = new SHA256Managed();
            string signature = BitConverter.ToString(Sha256.ComputeHash(SHA256Data));
            return signature.Replace("-", "").ToLower();
        }

        /// <summary>
        /// Hmacsha256 加密
        /// </summary>
        /// <param name="message"></param>
        /// <param name="secret"></param>
        /// <returns></returns>
        public static string HmacSHA256(string message, string secret)
        {
            // A null secret becomes an empty key, which HMAC accepts; a null message throws in
            // GetBytes. The digest is written as 64 lower-case hex characters, the same text form
            // SHA256 returns.
            secret = secret ?? "";
            var encoding = System.Text.Encoding.UTF8;
            byte[] keyByte = encoding.GetBytes(secret);
            byte[] messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashmessage.Length; i++)
                {
                    sb.Append(hashmessage[i].ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Hmacsha256 加密
        /// </summary>
        /// <param name="message"></param>
        /// <param name="secret"></param>
        /// <returns></returns>
        public static string HmacSHA256Base64(string message, string secret)
        {
            // Same keyed digest as HmacSHA256, but its 32 bytes are returned as standard Base64:
            // 44 characters ending in one '='.
            secret = secret ?? "";
            var encoding = System.Text.Encoding.UTF8;
            byte[] keyByte = encoding.GetBytes(secret);
            byte[] messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                return Convert.ToBase64String(hashmessage);
            }
        }

        /// <summary>
        /// base64 加密
        /// </summary>
        /// <param name="code_type"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string EncodeBase64(string code_type, string code)
        {
            // code_type is an encoding name for Encoding.GetEncoding, such as "utf-8" or "gb2312".
            // Encoding to bytes happens outside the try, so an unknown name or a null code throws
            // to the caller; the catch only covers the Base64 step, where it returns the input
            // text.
            string encode = "";
            byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }
            return encode;
        }
        /// <summary>
        /// base64 解密
        /// </summary>
        /// <param name="code_type"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DecodeBase64(string code_type, string code)
        {
            // FromBase64String runs outside the try, so text that is not valid Base64 throws
            // FormatException to the caller. Only the byte-to-text step is guarded: an unknown
            // encoding name makes it return the Base64 text unchanged.
            string decode = "";
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                decode = Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                decode = code;
            }
            return decode;
        }

        /// <summary>
        /// md5
        /// </summary>
        /// <param name="sDataIn"></param>
        /// <returns></returns>
        public static string GetMD5WithString(string sDataIn)
        {
            // UTF-8 bytes are hashed with MD5 and written as 32 lower-case hex characters; a null
            // sDataIn throws.
            string sResult = "";
            byte[] data = Encoding.GetEncoding("UTF-8").GetBytes(sDataIn);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] OutBytes = md5.ComputeHash(data);
            for (int i = 0; i < OutBytes.Length; i++)
            {
                sResult += OutBytes[i].ToString("x2");
            }
            return sResult;
        }
        /// <summary>
        /// This overload computes no hash: it only writes the given bytes as lower-case hex, two
        /// characters each. Passing an MD5 digest gives the same text as the string overload;
        /// passing raw data gives its plain hex.
        /// </summary>
        public static string GetMD5WithString(byte[] bytes)
        {
            string sResult = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                sResult += bytes[i].ToString("x2");
            }
            return sResult;
        }


        /// <summary>
        /// Create Md5  小写的 md5 字符串
        /// </summary>
        /// <param name="inputStream"></param>
        /// <returns></returns>
        public static string GetMD5ByHashAlgorithm(Stream inputStream)
        {
            // ComputeHash reads from the stream's current position to its end and leaves it there,
            // so reset Position before reading it again. The text format matches GetMD5WithString
            // for the same bytes.
            return BitConverter
                .ToString(MD5.Create().ComputeHash(inputStream))
                .Replace("-", "")
                .ToLowerInvariant();
        }

        /// <summary>
        /// Only whole numbers in the long range pass: "1.5", "", null and a 20-digit value give
        /// false. Default integer parsing also allows surrounding whitespace and a leading sign, so
        /// " -7 " passes.
        /// </summary>
        public static bool IsNumeric(string text)
        {
            long temp; return long.TryParse(text, out temp);
        }

        /// <summary>
        /// The MD5 hex text is ASCII, so its Encoding.Default bytes are just the character codes,
        /// and only the first four hex digits decide the result. Example: "hello" hashes to text
        /// starting "5d41", bytes 0x35 0x64 0x34 0x31, read on a little-endian machine as
        /// 0x31346435 = 825517109; every hex digit's code is below 0x80, so the value is positive
        /// there.
        /// </summary>
        public static int ConvertToIntFromString(string str)
        {
            var m = GetMD5WithString(str);
            return BitConverter.ToInt32(System.Text.Encoding.Default.GetBytes(m), 0);
        }

        /// <summary>
        /// Splits the SKU into groups of math + 1 characters, where math is user_id modulo 5, then
        /// writes the first math + 1 groups in reverse with a three-character shop tag and ':'
        /// attached, followed by the rest in order. user_id must parse as int and shopId needs at
        /// least math + 4 characters.
        /// </summary>
        public static string encryptSKU2(string user_id, string shopId, string sku)
        {
            int math = int.Parse(user_id) % 5;
            if (sku.Length % (math + 1) != 0)
            {
                // With r = sku.Length % (math + 1), the loop adds r + 1 colons, which does not
                // always reach a multiple: with groups of 3, length 4 gets two colons (6) but
                // length 5 gets three (8). The last group can therefore be short.
                for (int i = sku.Length % (math + 1); i >= 0; i--)
                {
                    sku += ":";
                }
            }
            // For an even user_id the first five characters move to the end, so the padded SKU
            // must be at least five long; the decoders move the last five back to the front.
            if (int.Parse(user_id) % 2 == 0)
            {
                char[] remove_char = sku.ToCharArray(0, 5);
                sku = new String(sku.ToCharArray(5, sku.Length - 5)) + new String(remove_char);
            }
            string new_sku = "";
            // The tag is the three characters that end math + 1 places before the end of shopId,
            // upper-cased. Example: "1234567" with math 1 starts at 7 - 1 - 1 - 3 = 2 and gives
            // "345".
            string shop_tag = shopId.Substring(shopId.Length - 1 - math - 3, 3).ToUpper();
            char[] skuArr = sku.ToArray();
            string[] strArr = new string[skuArr.Length];
            int useInd = 0;
            // Each pass copies up to math + 1 characters from i; i += math plus the loop's i++
            // moves to the next group, and jumping past the end stops the loop once the last
            // character is taken. useInd ends as the number of groups, and the rest of strArr
            // stays null.
            for (int i = 0; i <= skuArr.Length - 1; i++)
            {
                string skustr = "";
                for (int j = 0; j <= math; j++)
                {
                    if ((j + i) <= skuArr.Length - 1)
                    {
                        skustr += skuArr[j + i].ToString();
                    }
                }
                i += math;
                if (i >= skuArr.Length - 1)
                {
                    i = skuArr.Length + 2;
                }
                strArr[useInd] = skustr;
                useInd++;
            }
            if (math % 2 == 0)
            {
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (strArr[i] != null && strArr[i].Length > 0)
                    {
                        if (!strArr[i].Length.Equals(""))
                        {
                            char[] charArray = strArr[i].ToArray();
                            Array.Reverse(strArr[i].ToArray());
                            strArr[i] = new string(charArray);
                        }
                    }
                }
            }
            // The tag and ':' are prefixed to group math, or to index useInd when there are fewer
            // groups than that.
            if (useInd < math)
            {
                // When there are at most math groups, the slot that gets the tag is still null,
                // and adding null to a string adds nothing, so the tag and ':' stand alone after
                // the groups.
                strArr[useInd] = shop_tag + ":" + strArr[useInd];
            }
            else
            {
                strArr[math] = shop_tag + ":" + strArr[math];
            }

            // Slots math down to 0 go first in reverse; null slots add nothing. Example with
            // user_id "11", shop "1234567" and SKU "ABCDE": padded to "ABCDE::", groups "AB",
            // "CD", "E:", ":", slot 1 becomes "345:CD", so this loop gives "345:CDAB" and the next
            // adds "E::".
            for (int i = math; i >= 0; i--)
            {
                new_sku += strArr[i];
            }
            // Slots after math follow in their own order; the checks skip the unused null slots.
            for (int i = math + 1; i < strArr.Length; i++)
            {
                if (strArr[i] != null && strArr[i].Length > 0)
                {
                    if (!strArr[i].Length.Equals(""))
                    {
                        new_sku += strArr[i];
                    }
                }
            }
            return new_sku;
        }

        /// <summary>
        /// Same steps as encryptSKU2 except padding, which stops as soon as the length is a
        /// multiple of math + 1.
        /// </summary>
        public static string encryptSKU3(string user_id, string shopId, string sku)
        {
            int math = int.Parse(user_id) % 5;
            if (sku.Length % (math + 1) != 0)
            {
                // The loop still runs at most r + 1 times: with groups of 3 and length 5 one colon
                // gives 6 and it stops, but with groups of 5 and length 6 two colons give 8, short
                // of 10.
                for (int i = sku.Length % (math + 1); i >= 0; i--)
                {
                    if (sku.Length % (math + 1) == 0)
                    {
                        break;
                    }
                    sku += ":";
                }
            }
            if (int.Parse(user_id) % 2 == 0)
            {
                char[] remove_char = sku.ToCharArray(0, 5);
                sku = new String(sku.ToCharArray(5, sku.Length - 5)) + new String(remove_char);
            }
            string new_sku = "";
            string shop_tag = shopId.Substring(shopId.Length - 1 - math - 3, 3).ToUpper();
            char[] skuArr = sku.ToArray();
            string[] strArr = new string[skuArr.Length];
            int useInd = 0;
            for (int i = 0; i <= skuArr.Length - 1; i++)
            {
                string skustr = "";
                for (int j = 0; j <= math; j++)
                {
                    if ((j + i) <= skuArr.Length - 1)
                    {
                        skustr += skuArr[j + i].ToString();
                    }
                }
                i += math;
                if (i >= skuArr.Length - 1)
                {
                    i = skuArr.Length + 2;
                }
                strArr[useInd] = skustr;
                useInd++;
            }
            if (math % 2 == 0)
            {
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (strArr[i] != null && strArr[i].Length > 0)
                    {
                        if (!strArr[i].Length.Equals(""))
                        {
                            char[] charArray = strArr[i].ToArray();
                            Array.Reverse(strArr[i].ToArray());
                            strArr[i] = new string(charArray);
                        }
                    }
                }
            }
            if (useInd < math)
            {
                strArr[useInd] = shop_tag + ":" + strArr[useInd];
            }
            else
            {
                strArr[math] = shop_tag + ":" + strArr[math];
            }

            for (int i = math; i >= 0; i--)
            {
                new_sku += strArr[i];
            }
            for (int i = math + 1; i < strArr.Length; i++)
            {
                if (strArr[i] != null && strArr[i].Length > 0)
                {
                    if (!strArr[i].Length.Equals(""))
                    {
                        new_sku += strArr[i];
                    }
                }
            }
            return new_sku;
        }

        /// <summary>
        /// user_id is not used; the result depends only on shopId, sku and salt through EncodeSku.
        /// </summary>
        public static string encryptSKU(string user_id, string shopId,string sku, string salt = "A")
        {
            return EncodeSku(shopId, sku, salt);
        }

        /// <summary>
        /// Same grouping and tag steps as encryptSKU2, but padding adds exactly enough colons to
        /// reach the next multiple of math + 1, which is the form decryptSKUOldByHobby regroups.
        /// </summary>
        public static string encryptSKUOld(string user_id, string shopId, string sku, string salt = "A")
        {
            int math = int.Parse(user_id) % 5;
            if (sku.Length % (math + 1) != 0)
            {
                // This adds math - r + 1 colons: groups of 2 and length 5 get one colon (6);
                // groups of 5 and length 6 get four (10).
                for (int i = math - sku.Length % (math + 1); i >= 0; i--)
                {
                    sku += ":";
                }
            }
            if (int.Parse(user_id) % 2 == 0)
            {
                char[] remove_char = sku.ToCharArray(0, 5);
                sku = new String(sku.ToCharArray(5, sku.Length - 5)) + new String(remove_char);
            }
            string new_sku = "";
            string shop_tag = shopId.Substring(shopId.Length - 1 - math - 3, 3).ToUpper();
            char[] skuArr = sku.ToArray();
            string[] strArr = new string[skuArr.Length];
            int useInd = 0;
            for (int i = 0; i <= skuArr.Length - 1; i++)
            {
                string skustr = "";
                for (int j = 0; j <= math; j++)
                {
                    if ((j + i) <= skuArr.Length - 1)
                    {
                        skustr += skuArr[j + i].ToString();
                    }
                }
                i += math;
                if (i >= skuArr.Length - 1)
                {
                    i = skuArr.Length + 2;
                }
                strArr[useInd] = skustr;
                useInd++;
            }
            if (math % 2 == 0)
            {
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (strArr[i] != null && strArr[i].Length > 0)
                    {
                        if (!strArr[i].Length.Equals(""))
                        {
                            char[] charArray = strArr[i].ToArray();
                            Array.Reverse(strArr[i].ToArray());
                            strArr[i] = new string(charArray);
                        }
                    }
                }
            }
            if (useInd < math)
            {
                strArr[useInd] = shop_tag + ":" + strArr[useInd];
            }
            else
            {
                strArr[math] = shop_tag + ":" + strArr[math];
            }

            for (int i = math; i >= 0; i--)
            {
                new_sku += strArr[i];
            }
            for (int i = math + 1; i < strArr.Length; i++)
            {
                if (strArr[i] != null && strArr[i].Length > 0)
                {
                    if (!strArr[i].Length.Equals(""))
                    {
                        new_sku += strArr[i];
                    }
                }
            }
            return new_sku;
        }

        public static string EncodeSku(string shop_id, string sku, string salt)
        {
            // Only salt "B" switches to the dotted item.model form; any other salt uses the
            // shop-based form below, and its text goes into the result.
            if (!string.IsNullOrWhiteSpace(salt) && salt == "B")
            {
                return EncodeShopeeSku(shop_id, sku, salt);
            }

            var skus = new List<string>();
            foreach(var s in sku.ToCharArray())
            {
                var n = 0;
                if (int.TryParse(s.ToString(),out n))
                {
                    // Each digit becomes the next one modulo 10, so 9 turns into 0; letters and
                    // other characters pass through. DecodeSku undoes this with (n + 10 - 1) % 10.
                    skus.Add(((n + 1) % 10).ToString());
                }
                else
                {
                    skus.Add(s.ToString());
                }
            }
            sku = string.Join("", skus);


            // shop_id must parse as long and have at least three characters. Its remainder modulo
            // 6 sets how many leading characters go into b, raised to at least 2, so the split is
            // 2 to 5; the SKU must be at least that long or Substring throws.
            long index = long.Parse(shop_id) % 6;
            if (index <= 2)
            {
                index = 2;
            }
            string a = shop_id.Substring(shop_id.Length - 3);
            string b = sku.Substring(0, (int)index);
            // An empty or all-whitespace part is written as one space so the three '_'-separated
            // fields keep their places; DecodeSku turns a single space back into empty.
            if (string.IsNullOrWhiteSpace(b))
            {
                b = " ";
            }
            string c = sku.Substring((int)index);
            if (string.IsNullOrWhiteSpace(c))
            {
                c = " ";
            }
            c = new string(c.ToCharArray().Reverse().ToArray());
            // Example: shop "123456", SKU "AB12". The digits shift to "AB23" and the index is 2,
            // so b is "AB" and c is "32" after reversal. The result is "32_456_AAB". Empty parts
            // are written as a single space.
            return string.Format("{0}_{1}_{2}{3}", c, a, salt, b);
        }

        public static string EncodeShopeeSku(string shop_id, string sku, string salt)
        {
            // sku must be "item.model" with both parts parsable as long; parts after a second '.'
            // are ignored, and a missing model part throws.
            var strs = sku.Split('.');
            var item_id = long.Parse(strs[0]);
            var model_id = long.Parse(strs[1]);

            var shop_id_l = long.Parse(shop_id);

            // The model id is offset by the shop id and DecodeShopeeSku subtracts the same value,
            // so decoding needs the same shop. Under default unchecked arithmetic an overflow
            // wraps and the subtraction wraps it back.
            var model_id_new = model_id + shop_id_l;



            var skus = new List<string>();
            foreach (var s in item_id.ToString().ToCharArray())
            {
                var n = 0;
                if (int.TryParse(s.ToString(), out n))
                {
                    skus.Add(((n + 1) % 10).ToString());
                }
                else
                {
                    skus.Add(s.ToString());
                }
            }
            item_id = long.Parse(string.Join("", skus));


            // Unlike EncodeSku, the split point comes from the shifted item id, not the shop id;
            // it is again 2 to 5, so the shifted item needs at least that many digits.
            long index = item_id % 6;
            if (index <= 2)
            {
                index = 2;
            }
            string a = model_id_new.ToString();
            string b = item_id.ToString().Substring(0, (int)index);
            if (string.IsNullOrWhiteSpace(b))
            {
                b = " ";
            }
            string c = item_id.ToString().Substring((int)index);
            if (string.IsNullOrWhiteSpace(c))
            {
                c = " ";
            }
            c = new string(c.ToCharArray().Reverse().ToArray());
            // Example: shop "100", SKU "123.45". The model becomes 145, the item becomes 234 and
            // the index is 2, so the result is "145_4_B23".
            return string.Format("{0}_{1}_{2}{3}", a, c, salt, b);
        }

        /// <summary>
        /// Reverses EncodeSku's default form: field one is the reversed, shifted tail, field two
        /// the shop digits, field three the salt letter plus the shifted head. shop_id is only
        /// passed on to DecodeShopeeSku.
        /// </summary>
        public static string DecodeSku(string sku, string shop_id, string salt = "")
        {
            string new_sku = "";
            try
            {
                if (sku.StartsWith("Flx_") || sku.StartsWith("FLx_") || sku.StartsWith("FLX_") || sku.StartsWith("flx_"))
                {
                    // Replace removes these four spellings anywhere in the SKU, not only at the
                    // start; other casings such as "fLx_" do not enter this branch.
                    sku = sku.Replace("Flx_", "");
                    sku = sku.Replace("FLx_", "");
                    sku = sku.Replace("FLX_", "");
                    sku = sku.Replace("flx_", "");
                }
                if (sku.EndsWith(":"))
                {
                    sku = sku.Substring(0, sku.Length - 1);
                }

                // Text with exactly three underscores must contain a ':', whose first occurrence
                // is removed before splitting; without one, Remove(-1) throws and the exception
                // propagates.
                if (sku.Contains("_") && sku.Split('_').Count() == 4)
                {
                    sku = sku.Remove(sku.IndexOf(":"), 1);
                }
                //解密shopee版本
                if (sku.Contains(".") || salt == "B")
                {
                    // A '.' anywhere sends the text to DecodeShopeeSku, even when the third field
                    // starts with another salt letter.
                    return DecodeShopeeSku(shop_id, sku, salt);
                }
                var strs = sku.Split('_');
                var a = strs[0];
                var c = strs[1];
                var b = strs[2];
                // The first character of the third field is the salt letter and is dropped
                // whatever it is; the salt argument only decides the routing above.
                b = b.Substring(1);

                if (a == " ")
                {
                    a = "";
                }
                if(c == " ")
                {
                    c = "";
                }
                if (b == " ")
                {
                    b = "";
                }
                var aNew = new List<string>();
                foreach (var t in a.ToCharArray())
                {
                    var n = 0;
                    if (int.TryParse(t.ToString(), out n))
                    {
                        // (n + 10 - 1) % 10 steps each digit back by one, so 0 returns to 9.
                        // Example: "32_456_AAB" gives a = "21", reversed to "12", and b = "AB", so
                        // the result is "AB12".
                        aNew.Add(((n + 10 - 1) % 10).ToString());
                    }
                    else
                    {
                        aNew.Add(t.ToString());
                    }
                }
                a = string.Join("", aNew);
                a = new string(a.Reverse().ToArray());
                if (a == " ")
                {
                    a = "";
                }
                var bNew = new List<string>();
                foreach (var t in b.ToCharArray())
                {
                    var n = 0;
                    if (int.TryParse(t.ToString(), out n))
                    {
                        bNew.Add(((n + 10 - 1) % 10).ToString());
                    }
                    else
                    {
                        bNew.Add(t.ToString());
                    }
                }
                b = string.Join("", bNew);
                // Head then tail rebuilds the original order, since EncodeSku put the reversed
                // tail first.
                new_sku = string.Format("{0}{1}", b, a);
            }
            catch (Exception) 
            {
                throw;
            }

            return new_sku;
        }

        /// <summary>
        /// Reverses EncodeShopeeSku: field one is the offset model id, field two the reversed,
        /// shifted tail of the item id, field three the salt letter plus the shifted head.
        /// </summary>
        public static string DecodeShopeeSku(string shop_id, string sku, string salt = "")
        {
            // new_sku starts as the input, so on any failure, such as an empty or non-numeric
            // model field or shop_id, the exception is logged and the encoded text comes back
            // unchanged.
            string new_sku = sku;
            try
            {
                var strs = sku.Split('_');
                var a = strs[0];
                var c = strs[1];
                var b = strs[2];
                b = b.Substring(1);

                if (a == " ")
                {
                    a = "";
                }
                if (b == " ")
                {
                    b = "";
                }
                if (c == " ")
                {
                    c = "";
                }

                var model_id = long.Parse(a);
                var shop_id_l = long.Parse(shop_id);

                // Subtracting the shop id undoes the offset. Example: "145_4_B23" with shop "100"
                // gives model 45, tail "3", head "12" and result "123.45".
                var model_id_new = model_id - shop_id_l;

                a = model_id_new.ToString();

                if (!string.IsNullOrWhiteSpace(c))
                {
                    var cNew = new List<string>();
                    foreach (var t in c.ToCharArray())
                    {
                        var n = 0;
                        if (int.TryParse(t.ToString(), out n))
                        {
                            cNew.Add(((n + 10 - 1) % 10).ToString());
                        }
                        else
                        {
                            cNew.Add(t.ToString());
                        }
                    }
                    c = string.Join("", cNew);
                    c = new string(c.Reverse().ToArray());
                    if (c == " ")
                    {
                        c = "";
                    }

                }

                if (!string.IsNullOrWhiteSpace(b))
                {
                    var bNew = new List<string>();
                    foreach (var t in b.ToCharArray())
                    {
                        var n = 0;
                        if (int.TryParse(t.ToString(), out n))
                        {
                            bNew.Add(((n + 10 - 1) % 10).ToString());
                        }
                        else
                        {
                            bNew.Add(t.ToString());
                        }
                    }
                    b = string.Join("", bNew);
                }
                // Item digits come first, then '.', then the model id, matching the input form of
                // EncodeShopeeSku.
                new_sku = string.Format("{0}{1}.{2}", b, c,a);
            }
            catch (Exception ex)
            {
                Toolkit.Log.LogService.LogText(ex.ToString());
            }

            return new_sku;
        }

        /// <summary>
        /// Drops the tag, regroups by math + 1, writes slots math to 0 in reverse and then the
        /// rest, undoes the five-character rotation for an even user_id, and removes every ':'.
        /// Example: "345:CDABE:", as encryptSKUOld gives for "ABCDE" with user_id "11" and shop
        /// "1234567", becomes "CDABE:", groups "CD", "AB", "E:", then "ABCDE:" and "ABCDE".
        /// </summary>
        public static string decryptSKUOldByHobby(string user_id, string shopId, string sku)
        {
            if (sku.StartsWith("Flx_"))
            {
                sku = sku.Replace("Flx_", "");
            }
            // For this one user_id every '_' is read as ':' before parsing.
            if (user_id.Equals("1000074428"))
            {
                sku = sku.Replace("_", ":");
            }
            string new_sku = "";
            var math = int.Parse(user_id) % 5;
            // These are the same three shop characters the encoders pick, followed by ':'; Replace
            // removes that pair wherever it occurs.
            string strForRemove = shopId.Substring(shopId.Length - 1 - math - 3, 3).ToUpper();
            strForRemove = strForRemove + ":";
            string tmp_sku = "";
            sku = sku.Replace(strForRemove, "");

            int num = sku.Length % (math + 1);
            // For this user_id only, colons are added one by one, at most r + 1, stopping once the
            // length reaches a multiple of math + 1. Over ten characters they go in front and the
            // same run is appended again at the end; under ten only at the end; exactly ten gets
            // none.
            if (user_id.Equals("1000102511"))
            {
                var i = sku.Length;
                if (sku.Length % (math + 1) != 0 && sku.Length > 10)
                {
                    for (int j = sku.Length % (math + 1); j >= 0; j--)
                    {
                        if (i % (math + 1) == 0)
                        {
                            break;
                        }
                        i++;
                        tmp_sku += ":";
                    }
                    sku = tmp_sku + sku;
                }
                if (sku.Length % (math + 1) != 0 && sku.Length < 10) //需要补冒号
                {
                    for (int j = sku.Length % (math + 1); j >= 0; j--)
                    {
                        if (i % (math + 1) == 0)
                        {
                            break;
                        }
                        i++;
                        tmp_sku += ":";
                    }
                }
                sku = sku + tmp_sku;
            }
            char[] cArr = sku.ToArray();
            string[] strArr = new String[sku.Length];
            int useInd = 0;
            // Same grouping as the encoders: consecutive runs of math + 1 characters, the last
            // possibly shorter.
            for (int i = 0; i <= cArr.Length - 1; i++)
            {
                string newOne = "";
                for (int j = 0; j <= math; j++)
                {
                    if ((j + i) <= cArr.Length - 1)
                    {
                        newOne += cArr[j + i].ToString();
                    }
                }
                i = i + math;
                if (i >= cArr.Length - 1)
                {
                    i = cArr.Length + 2;
                }
                strArr[useInd] = newOne;
                useInd++;
            }


            if (math % 2 == 0)
            {
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (strArr[i] != null && strArr[i].Length > 0)
                    {
                        if (!strArr[i].Length.Equals(""))
                        {
                            char[] charArray = strArr[i].ToArray();
                            Array.Reverse(strArr[i].ToArray());
                            strArr[i] = new string(charArray);
                        }
                    }
                }
            }
            if (!tmp_sku.Equals("")   && user_id.Equals("1000102511"))
            {
                // When colons were added for that user_id, the first three slots rotate so that
                // old slots 1, 2, 0 end up at 0, 1, 2. A padded SKU shorter than three characters
                // throws here.
                string tmp_str = strArr[1];
                strArr[1] = strArr[0];
                strArr[0] = tmp_str;

                tmp_str = strArr[2];
                strArr[2] = strArr[1];
                strArr[1] = tmp_str;
            }
            // Slots math to 0 in reverse restore the order the encoders had reversed.
            for (int i = math; i >= 0; i--)
            {
                new_sku += strArr[i];
            }
            for (int i = math + 1; i < strArr.Length; i++)
            {
                if (strArr[i] != null && strArr[i].Length > 0)
                {
                    if (!strArr[i].Length.Equals(""))
                    {
                        new_sku += strArr[i];
                    }
                }
                
            }
            if (int.Parse(user_id) % 2 == 0)
            {
                // For an even user_id the last five characters move back to the front, undoing the
                // encoders' rotation; the text must be at least five characters long here.
                char[] remove_char = new_sku.ToCharArray(0, new_sku.Length - 5);
                new_sku = new String(new_sku.ToCharArray(new_sku.Length - 5, 5)) + new String(remove_char);
            }
            //有些sku中添加了冒号，这里将其过滤掉
            new_sku = new_sku.Replace(":", "");
            return new_sku;
        }

        public static string decryptSKU(string user_id, string shopId, string sku, string salt = "A")
        {
            try
            {
                //New CSV
                if (sku.Contains("_") || sku.Contains(".") || sku.Contains("_CJ") || sku.Contains("_VY") || sku.Contains("_GY") || sku.Contains("_TT") || sku.Contains("_JH") || sku.Contains("_HL"))
                {
                    // Only '_' and '.' decide this branch, since every other marker tested also
                    // contains '_'; anything else goes to decryptSKUByBravelix.
                    return DecodeSku(sku, shopId, salt);
                }
                return decryptSKUByBravelix(user_id, shopId, sku);
            }
            catch (Exception e)
            {
                // Any failure from either decoder is logged with the inputs, and the encoded text
                // is returned instead of an exception.
                Toolkit.Log.LogService.LogText(string.Format("{0},{1},{2},{3}", user_id, shopId, sku, e.ToString()));
                return sku;
            }
        }

        public static string decryptSKUByBravelix(string user_id, string shopId, string sku, bool is_variation_sku = false, int try_count = 0)
        {
            string new_sku = "";
            sku = sku.Trim();
            // sku is trimmed first, and the lowered text is tested, so every casing of "flx_"
            // enters this branch.
            if (sku.Trim().ToLower().StartsWith("flx_") || sku.Trim().ToLower().StartsWith("fLx_") || sku.Trim().ToLower().StartsWith("flX_") || sku.Trim().ToLower().StartsWith("Flx_") || sku.Trim().ToLower().StartsWith("FLx_") || sku.Trim().ToLower().StartsWith("FLX_"))
            {
                sku = sku.Replace("FLx_", "");
                sku = sku.Replace("FLX_", "");
                sku = sku.Replace("flx_", "");
                // Replacements without '_' also delete those letters wherever they appear in the
                // SKU, not only in the prefix.
                sku = sku.Replace("FLx", "");
                sku = sku.Replace("flX", "");
                sku = sku.Replace("Flx", "");
                // A casing that none of the replacements covers, such as "fLX_", is cut here, so
                // the recursion always gets a shorter SKU.
                if (sku.ToLower().StartsWith("flx_"))
                {
                    sku = sku.Substring(4);
                }
                return decryptSKUByBravelix(user_id, shopId, sku, is_variation_sku, try_count);
            }

            // The "use_old" setting turns the older paths on when it is "true" or "auto" in any
            // case after trimming; a missing or other value leaves them off.
            string use_old = Toolkit.Config.ConfigService.AppSettings["use_old"];
            bool use_old_bool = false;
            if (!string.IsNullOrWhiteSpace(use_old))
            {
                if (use_old.ToUpper().Trim() == "TRUE" || use_old.ToUpper().Trim() == "AUTO")
                {
                    use_old_bool = true;
                }
            }
            // user_id must fit in an int, or int.Parse throws.
            int user_id_int = int.Parse(user_id);
            //人工规则
            new_sku = decryptSKUByBravelixSrc(user_id, shopId, sku, is_variation_sku);
            new_sku = new_sku.Trim();
            if (use_old_bool && user_id_int == 1001 && !IsRealLazadaSrcSku(new_sku))
            {
                // Only for user_id 1001 with use_old on: user ids 1001000 through 1001999 are
                // tried in order until IsRealLazadaSrcSku accepts the result. The loop runs at
                // least once, and if none passes, the result for 1001999 is kept.
                int temp_val = int.Parse(user_id + "000");
                int temp_val_max = int.Parse(user_id + "999");
                do
                {
                    new_sku = decryptSKUByBravelixSrc(temp_val.ToString(), shopId, sku, is_variation_sku);
                    new_sku = new_sku.Trim();
                    temp_val++;
                } while (!IsRealLazadaSrcSku(new_sku) && temp_val <= temp_val_max);
            }
            // A result that still does not look like a plain SKU is decoded once more with
            // is_variation_sku true, which Src receives as force_check; inside that call the flag
            // blocks another retry, so this recurses at most once.
            if (!IsRealLazadaSrcSku(new_sku) && !is_variation_sku && try_count < 1)
            {
                new_sku = decryptSKUByBravelix(user_id, shopId, sku, true, try_count++);
            }
            new_sku = new_sku.Trim();

            try
            {
                string.Format("{6} || decryptSKUByBravelixSrc:{5} || user_id:{0} || shopId:{1} || oldSku:{2} || oldskulen:{3} || newSku:{4} || newSkulen:{7} || normalparam:{8} || isvariation:{9} || try_count:{10}",
                      user_id, shopId, sku, sku.Length, new_sku, new_sku.Length, is_variation_sku, try_count);

            }
            catch (Exception)
            {
            }

            return new_sku;
        }

        /// <summary>
        /// Accepts text that parses as a whole number once ':' is removed, is at most ten
        /// characters including colons, and starts with a digit; a ':' must be a single one at
        /// index 4. Examples: "1234:5678" passes, "12:34" and "12345678901" fail. An empty string
        /// throws from Substring.
        /// </summary>
        static bool IsRealLazadaSrcSku(string sku)
        {
            bool res = true;
            //lazada的变体产品sku都是数字

            var first = sku.Substring(0, 1);
            if (!IsNumeric(sku.Replace(":","")) || sku.Length > 10 || !IsNumeric(first) || first == " ")
            {
                res = false;
            }
            if (res && sku.Contains(":"))
            {
                //计算冒号位置
                if (sku.IndexOf(":") != 4 || sku.LastIndexOf(":") != 4)
                {
                    res = false;
                }
                if(res && sku.Substring(4, 1) != ":")
                {
                    res = false;
                }
            }

            return res;
        }
        /// <summary>
        /// Returns the text unchanged when it has no ':', parses as a whole number or already
        /// passes IsRealLazadaSrcSku. Otherwise it runs the steps of decryptSKUOldByHobby, with the
        /// colon padding gated by use_old and either that user_id or force_check, and the slot
        /// rotation by use_old and that user_id only.
        /// </summary>
        static string decryptSKUByBravelixSrc(string user_id, string shopId, string sku, bool force_check = false)
        {
            //非加密过的sku直接返回
            if((!sku.Contains(":") && !sku.Contains(":")) || IsNumeric(sku) || IsRealLazadaSrcSku(sku))
            {
                return sku;
            }
            if (sku.StartsWith("Flx_"))
            {
                sku = sku.Replace("Flx_", "");
            }
            if (user_id.Equals("1000074428"))
            {
                sku = sku.Replace("_", ":");
            }
            string new_sku = "";
            var math = int.Parse(user_id) % 5;
            string strForRemove = shopId.Substring(shopId.Length - 1 - math - 3, 3).ToUpper() + ":";

            string tmp_sku = "";
            sku = sku.Replace(strForRemove, ""); //屏蔽因为开头是否存在A_的问题
            int num = sku.Length % (math + 1);
            string use_old = Toolkit.Config.ConfigService.AppSettings["use_old"];
            bool use_old_bool = false;
            if (!string.IsNullOrWhiteSpace(use_old))
            {
                if (use_old.ToUpper().Trim() == "TRUE" || use_old.ToUpper().Trim() == "AUTO")
                {
                    use_old_bool = true;
                }
            }
            if ((user_id.Equals("1000102511") || force_check) && use_old_bool)
            {

                var i = sku.Length;
                if (sku.Length % (math + 1) != 0 && sku.Length > 10)
                {
                    for (int j = sku.Length % (math + 1); j >= 0; j--)
                    {
                        if (i % (math + 1) == 0)
                        {
                            break;
                        }
                        i++;
                        tmp_sku += ":";
                    }
                    sku = tmp_sku + sku;
                }
                if (sku.Length % (math + 1) != 0 && sku.Length < 10) //需要补冒号
                {
                    for (int j = sku.Length % (math + 1); j >= 0; j--)
                    {
                        if (i % (math + 1) == 0)
                        {
                            break;
                        }
                        i++;
                        tmp_sku += ":";
                    }
                }
                sku = sku + tmp_sku;
            }
            char[] cArr = sku.ToArray();
            string[] strArr = new String[sku.Length];
            int useInd = 0;
            for (int i = 0; i <= cArr.Length - 1; i++)
            {
                string newOne = "";
                for (int j = 0; j <= math; j++)
                {
                    if ((j + i) <= cArr.Length - 1)
                    {
                        newOne += cArr[j + i].ToString();
                    }
                }
                i = i + math;
                if (i >= cArr.Length - 1)
                {
                    i = cArr.Length + 2;
                }
                strArr[useInd] = newOne;
                useInd++;
            }


            if (math % 2 == 0)
            {
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (strArr[i] != null && strArr[i].Length > 0)
                    {
                        if (!strArr[i].Length.Equals(""))
                        {
                            char[] charArray = strArr[i].ToArray();
                            Array.Reverse(strArr[i].ToArray());
                            strArr[i] = new string(charArray);
                        }
                    }
                }
            }
            if (!tmp_sku.Equals("")   && user_id.Equals("1000102511") && use_old_bool)
            {
                string tmp_str = strArr[1];
                strArr[1] = strArr[0];
                strArr[0] = tmp_str;

                tmp_str = strArr[2];
                strArr[2] = strArr[1];
                strArr[1] = tmp_str;
            }
            for (int i = math; i >= 0; i--)
            {
                new_sku += strArr[i];
            }
            for (int i = math + 1; i < strArr.Length; i++)
            {
                if (strArr[i] != null && strArr[i].Length > 0)
                {
                    if (!strArr[i].Length.Equals(""))
                    {
                        new_sku += strArr[i];
                    }
                }

            }
            if (int.Parse(user_id) % 2 == 0)
            {
                // As in decryptSKUOldByHobby, this needs at least five characters.
                char[] remove_char = new_sku.ToCharArray(0, new_sku.Length - 5);
                new_sku = new String(new_sku.ToCharArray(new_sku.Length - 5, 5)) + new String(remove_char);
            }
            //有些sku中添加了冒号，这里将其过滤掉
            new_sku = new_sku.Replace(":", "");
            return new_sku;
        }

        /// <summary>
        /// 计算substring出现地次数  
        /// </summary>  
        /// <param name="str">原始字符串</param>  
        /// <param name="substring">需要计算的字符串</param>  
        /// <returns></returns>  
        public static int SubstringCount(string str, string substring)
        {
            // Counts non-overlapping matches from the length removed by Replace: "aaaa" with "aa"
            // gives (4 - 0) / 2 = 2, and "aaa" gives (3 - 1) / 2 = 1. An empty substring passes
            // Contains and then makes Replace throw.
            if (str.Contains(substring))
            {
                string strReplaced = str.Replace(substring, "");
                return (str.Length - strReplaced.Length) / substring.Length;
            }
            return 0;
        }

        #region url加密
        public static string EncodeUrl(string srcUrl, string confusion = "")
        {
            string url = "";
            //给传入的url编码
            if (string.IsNullOrWhiteSpace(confusion))
            {
                confusion = ConfusionCodeManual;
            }
            //mapping
            foreach (KeyValuePair<string, string> kvp in MappingUrlPrefix)
            {
                // Every occurrence of a scheme is swapped for its token, not only at the start;
                // DecodeUrl swaps tokens back after decoding.
                srcUrl = srcUrl.Replace(kvp.Key, kvp.Value);
            }
            var rand = Guid.NewGuid().ToString().Substring(0, 3);  //注意，这里是第二个加密的随机码
            // The inner layer is Base64 of GB2312 bytes, then it is wrapped in the confusion
            // prefix plus the random code between commas, which DecodeUrl strips. The outer layer
            // is Base64 of UTF-8 with the post marker appended. DecodeUrl must use the same
            // confusion value.
            url = EncodeBase64("gb2312", srcUrl);
            url = string.Format("{0}{1},{2},", confusion, url, rand);
            url = EncodeBase64("utf-8", url);
            url += ConfusionCodePost;
            return url;
        }

        public static string DecodeUrl(string code, string confusion = "")
        {
            string url = "";
            if (string.IsNullOrWhiteSpace(confusion))
            {
                confusion = ConfusionCodeManual;
            }
            // LastIndexOf finds the copy at the end that was just checked, so only that trailing
            // marker is cut.
            if (code.EndsWith(ConfusionCodePost))
            {
                code = code.Substring(0, code.LastIndexOf(ConfusionCodePost));
            }
            // Invalid Base64 here throws FormatException to the caller, and text shorter than
            // confusion makes the Substring below throw.
            url = DecodeBase64("utf-8", code);
            url = url.Substring(confusion.Length);
            // The inner Base64 alphabet has no ',', so the only commas are the pair around the
            // random code. Each pass removes text from one comma through the next, or from a last
            // lone comma to the end. Example: "<b64>,3fa," loses ",3fa," and leaves "<b64>".
            if(url.Contains(",") && url.EndsWith(","))
            {
                while (url.Contains(","))
                {
                    var first = url.IndexOf(",");
                    var second = url.IndexOf(",", first + 1);
                    if (second == -1)
                    {
                        url = url.Replace(url.Substring(first), "");
                    }
                    else
                    {
                        url = url.Replace(url.Substring(first, second - first + 1), "");
                    }
                }
            }
            // The inner layer is decoded with GB2312 to match EncodeUrl.
            url = DecodeBase64("gb2312", url);

            //mapping
            foreach (KeyValuePair<string, string> kvp in MappingUrlPrefix)
            {
                url = url.Replace(kvp.Value, kvp.Key);
            }
            // URL-decoding runs last, so percent escapes and '+' in the original URL come back
            // decoded, and the result can differ from what was passed to EncodeUrl.
            url = HttpUtility.UrlDecode(url);
            return url;
        }
        #endregion


        /// <summary>
        /// 获取Unix秒级的时间戳---int类型 用于接口传参
        /// </summary>
        /// <param name="date">不传时返回当前时间的时间戳</param>
        /// <returns></returns>
        public static int GetUnixSecondStampInt(DateTime? date = null)
        { //注意时区，否则得到的毫秒值不对，这里要全部盘换成long
            // Local time is converted to UTC before the epoch is subtracted, and the cast
            // truncates toward zero. A date whose Kind is Utc makes ConvertTime throw, because the
            // source zone is fixed to Local.
            return (int)(TimeZoneInfo.ConvertTime(date ?? DateTime.Now, TimeZoneInfo.Local, TimeZoneInfo.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }


        /// <summary>
        /// 获取Unix秒级的时间戳---long类型 用于接口传参
        /// </summary>
        /// <param name="date">不传时返回当前时间的时间戳</param>
        /// <returns></returns>
        public static long GetUnixSecondStampLong(DateTime? date = null)
        {          //注意时区，否则得到的毫秒值不对，这里要全部盘换成long
            // This returns milliseconds, not seconds: one second after the epoch gives 1000. The
            // same UTC conversion and Kind rule apply as in GetUnixSecondStampInt.
            return (long)(TimeZoneInfo.ConvertTime(date ?? DateTime.Now, TimeZoneInfo.Local, TimeZoneInfo.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
