/*
 * Wraps three JSON libraries (JavaScriptSerializer, System.Web.Helpers.Json and Newtonsoft
 * Json.NET) behind stateless static methods for serializing and deserializing. Several serializers
 * follow encoding with the same regex pass: each `\/Date(ms)\/` token in the output is turned into
 * a local "yyyy-MM-dd HH:mm:ss" string. Methods share no state, so they can be called in any
 * order.
 */
using System;
using System.Data;
using System.Web.Script.Serialization;
using System.Web.Helpers;
using System.Text.RegularExpressions;

using Newtonsoft;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Toolkit.Json
{
	/// <summary>
	/// Each call builds its own serializer and Regex, so nothing is cached between calls.
	/// </summary>
	public class JsonService
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string LocalSerialize(Object obj)
        {
            JavaScriptSerializer convertJson = new JavaScriptSerializer();
            // As in SerializeFromObject, the default length limit would make long output throw.
            convertJson.MaxJsonLength = Int32.MaxValue;
            var resultStr = convertJson.Serialize(obj);
            // Matches the escaped `\/Date(digits)\/` text that JavaScriptSerializer writes for a
            // DateTime; a negative value such as `\/Date(-5)\/` does not match `\d+` and stays as
            // it is.
            var reDatetime = new Regex(@"\\/Date\((\d+)\)\\/");
            // Only the token inside the quotes is replaced, so the quotes remain and the result is
            // still a JSON string.
            return reDatetime.Replace(resultStr, match =>
            {
                // This DateTime has Unspecified kind, which ToLocalTime treats as UTC.
                var dt = new DateTime(1970, 1, 1);
                // For "0", this gives 1970-01-01 00:00 UTC; with a UTC+8 local zone, the formatted
                // result is "1970-01-01 08:00:00". Too many digits make long.Parse throw
                // OverflowException, and a value outside DateTime's range makes AddMilliseconds
                // throw.
                dt = dt.AddMilliseconds(long.Parse(match.Groups[1].Value));
                dt = dt.ToLocalTime();
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            });
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string LocalSerializeWithoutNull(Object obj)
        {
            // Ignore drops null-valued properties from the output, and DateFormatString makes
            // Json.NET write DateTime values directly in this pattern.
            var setting = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                DateFormatString = "yyyy-MM-dd HH:mm:ss",
            };
            var resultStr = Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented, setting);
            // The post-pass changes only text in the `\/Date(ms)\/` form and leaves the rest as
            // written.
            var reDatetime = new Regex(@"\\/Date\((\d+)\)\\/");
            return reDatetime.Replace(resultStr, match =>
            {
                var dt = new DateTime(1970, 1, 1);
                dt = dt.AddMilliseconds(long.Parse(match.Groups[1].Value));
                dt = dt.ToLocalTime();
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            });
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string LocalSerializeWithoutNull2(Object obj)
        {
            var setting = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                DateFormatString = "yyyy-MM-dd HH:mm:ss",
            };
            // Same settings as LocalSerializeWithoutNull but no regex pass, so dates appear
            // exactly as DateFormatString writes them, with no local-time conversion.
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented, setting);
        }

        /// <summary>
        /// 序列化Json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeFromObject(Object obj)
        {
            JavaScriptSerializer convertJson = new JavaScriptSerializer();
            convertJson.MaxJsonLength = Int32.MaxValue; //取得最大数值
            return convertJson.Serialize(obj);
        }

        /// <summary>
        /// 反序列化为Json
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DeserializeFromString<T>(string src)
        {
            // The length limit also applies to input, so without it a long string makes
            // Deserialize throw.
            JavaScriptSerializer convertJson = new JavaScriptSerializer();
            convertJson.MaxJsonLength = Int32.MaxValue; //取得最大数值
            return convertJson.Deserialize<T>(src);
        }

        /// <summary>
        /// 反序列化为Json
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DeserializeFromStringByJsonNet<T>(string src)
        {
            // Uses Json.NET default settings, so null properties and date parsing follow its
            // defaults.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(src);
        }

        /// <summary>
        /// 反序列化为 Object
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dynamic DeserializeToObject(string src)
        {
            // Returns a dynamic object whose members are resolved at run time from the JSON keys.
            return System.Web.Helpers.Json.Decode(src);
        }

        /// <summary>
        /// 反序列化为 JObject
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject DeserializeToJObject(string src)
        {
            // Parse requires the root to be a JSON object; an array or a malformed string throws.
            return Newtonsoft.Json.Linq.JObject.Parse(src);
        }

        /// <summary>
        /// 序列化Json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeToStringByWebHelper(Object obj)
        {
            return System.Web.Helpers.Json.Encode(obj);
        }

        /// <summary>
        /// 序列化Json WEB
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeToStringByWebHelperWithDateString(Object obj)
        {
            // Json.Encode writes dates as `\/Date(ms)\/`, which the pass below rewrites in the
            // same way as LocalSerialize.
            string result = System.Web.Helpers.Json.Encode(obj);
            var reDatetime = new Regex(@"\\/Date\((\d+)\)\\/");
            return reDatetime.Replace(result, match =>
            {
                var dt = new DateTime(1970, 1, 1);
                dt = dt.AddMilliseconds(long.Parse(match.Groups[1].Value));
                dt = dt.ToLocalTime();
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            });
        }

        /// <summary>
        /// 序列化datatable成Json
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeDataTableToStringByJsonNet(DataTable table)
        {
            // Json.NET writes a DataTable as an array with one object per row, keyed by column
            // name.
            return Newtonsoft.Json.JsonConvert.SerializeObject(table);
        }


        /// <summary>
        /// 序列化Json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeToStringByJsonNet(Object obj)
        {
            // Indented output with default date handling; the regex below rewrites only tokens of
            // the `\/Date(ms)\/` form.
            var result = Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);

            var reDatetime = new Regex(@"\\/Date\((\d+)\)\\/");
            return reDatetime.Replace(result, match =>
            {
                var dt = new DateTime(1970, 1, 1);
                dt = dt.AddMilliseconds(long.Parse(match.Groups[1].Value));
                dt = dt.ToLocalTime();
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            });
        }
    }
}
