/*
 * Wraps several translation services behind static methods: Microsoft Translator over HttpClient,
 * Baidu over HttpWebRequest with a signed query string, and Google Cloud Translation through its
 * client library, plus local Chinese script conversion. Every call is synchronous and blocks on
 * its HTTP result. The Baidu path uses the shared HistoryRequest to space out calls per appId. The
 * Google paths read a credential JSON lazily, through public_key_json, from a file path in the app
 * settings. Several methods rewrite target language codes before sending, so the code a caller
 * passes may not be the one the service sees.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Microsoft.Win32;
using System.Data;
using Toolkit.Text;
using Toolkit.Config;
using Toolkit.Log;
using System.Web.Compilation;
using Toolkit.Json;
using Toolkit.Common;
using NPOI.SS.UserModel;
using Google.Cloud.Translation.V2;
using Google.Apis.Auth.OAuth2;
using Newtonsoft.Json;




namespace Toolkit.Translate
{
    public partial class TranslateService
    {

        #region 文本翻译

        /// <summary>
        /// Keyed by appId with the time of the last Baidu call; shared by every caller, so it is
        /// read and written under a lock on itself.
        /// </summary>
        public static Dictionary<string, DateTime> HistoryRequest = new Dictionary<string, DateTime>();

        /// <summary>
        /// Bing AI 翻译
        /// </summary>
        /// <param name="srcText">源文本</param>
        /// <param name="to_lan">目标语言</param>
        /// <returns></returns>
        public static string TranslateTextByBing(string srcText, string to_lan = "en")
        {
            string result = "";
            string host = "https://api.cognitive.microsofttranslator.com";
            string route = "/translate?api-version=3.0&to=" + to_lan;
            var body = new object[] { new { Text = srcText } };
            var requestBody = JsonConvert.SerializeObject(body);
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage())
            {
                // Build the request.
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(host + route);
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");
                request.Headers.Add("Ocp-Apim-Subscription-Key", "YOUR_SUBSCRIPTION_KEY");
                // Send the request and get response.
                dynamic response = System.Web.Helpers.Json.Decode(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
                // Indexes response[0].translations[0].text directly, so an error body or any other
                // shape throws instead of returning the empty initial value.
                result = response[0].translations[0].text;
            }
            return result;
        }

        /// <summary>
        /// Bing AI 翻译 返回json
        /// </summary>
        /// <param name="srcText"></param>
        /// <param name="subscriptionKey"></param>
        /// <param name="to_lan"></param>
        /// <returns></returns>
        public static string TranslateTextByBing2(string srcText, string subscriptionKey, string to_lan = "en")
        {
            // Returns the raw response body without parsing it, whether it holds translations or
            // an error, so callers do their own decoding.
            string result = "";
            string host = "https://api.cognitive.microsofttranslator.com";
            string route = "/translate?api-version=3.0&to=" + to_lan;
            var body = new object[] { new { Text = srcText } };
            var requestBody = JsonConvert.SerializeObject(body);
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage())
            {
                // Build the request.
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(host + route);
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");
                request.Headers.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
                // Send the request and get response.
                result = client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
            }
            return result;
        }

        /// <summary>
        /// Bing AI 翻译 返回翻译结果字符串，出错返回空字符串
        /// </summary>
        /// <param name="srcText"></param>
        /// <param name="subscriptionKey"></param>
        /// <param name="to_lan"></param>
        /// <returns></returns>
        public static string TranslateTextByBing3(string srcText, string subscriptionKey, string to_lan = "en")
        {
            // "cht" is turned into the service's "zh-Hant" code; every other code passes through
            // unchanged.
            if (to_lan == "cht")
            {
                to_lan = "zh-Hant";
            }
            string result = "";
            string host = "https://api.cognitive.microsofttranslator.com";
            string route = "/translate?api-version=3.0&to=" + to_lan;
            var body = new object[] { new { Text = srcText } };
            var requestBody = JsonConvert.SerializeObject(body);
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage())
            {
                // Build the request.
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(host + route);
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");
                request.Headers.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
                // Send the request and get response.
                string resultJson = client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
                // Only decoding sits inside the try, so a failed send or read still throws. A body
                // that is not the expected array, such as an error object, is logged with the
                // source text to a file named TranslateDebug plus the day (yyyyMMdd), and the
                // method returns "".
                try
                {
                    dynamic response = System.Web.Helpers.Json.Decode(resultJson);
                    result = response[0].translations[0].text;
                }
                catch (Exception)
                {
                    LogService.LogTxtText(srcText + Environment.NewLine + resultJson, "TranslateDebug" + DateTime.Now.ToString("yyyyMMdd"));
                }
            }
            return result;
        }

        /// <summary>
        /// 百度 翻译
        /// </summary>
        /// <param name="srcText">源文本</param>
        /// <param name="to_lan">目标语言</param>
        /// <returns></returns>
        public static string TranslateTextByBaidu(string srcText, string from_lan = "zh", string to_lan = "en", string appId = "", string secretKey = "")
        {
            //判断接口调用是否超出频率
            DateTime LastRequestTime;
            bool known;
            // An appId already seen in this process is checked against its last call time, while a
            // new appId is sent at once.
            lock (HistoryRequest) { known = HistoryRequest.TryGetValue(appId, out LastRequestTime); }
            if (known)
            {
                TimeSpan timeSpan = DateTime.Now - LastRequestTime;
                // A call less than one second after the previous one for the same appId sleeps a
                // fixed 1500 ms. For example, with the last call at t=0.4 s and now at t=1.0 s,
                // 1.4 > 1.0, so it waits before sending.
                if (LastRequestTime.AddSeconds(1) > DateTime.Now)
                {
                    Thread.Sleep(1500);
                }
            }
            if (to_lan == "cht")
            {
                to_lan = "zh";
            }
            // The salt is a random number from 0 to 99999. The sign hashes, via
            // CommonService.GetMD5WithString, the concatenation of appId, the unencoded source
            // text, the salt and secretKey in that order.
            string salt = new Random().Next(100000).ToString();
            string sign = Toolkit.Common.CommonService.GetMD5WithString(appId + srcText + salt + secretKey);
            // Only the text is URL-encoded; the language codes, appId, salt and sign are appended
            // as they are.
            var url = "http://api.fanyi.baidu.com/api/trans/vip/translate?q="
                + HttpUtility.UrlEncode(srcText) + "&from="
                + from_lan + "&to=" + to_lan + "&appid="
                + appId + "&salt=" + salt + "&sign=" + sign;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = null;
            // The timeout is 6000 ms. A timeout or error status from GetResponse throws out of the
            // method, so HistoryRequest is not updated for that call.
            request.Timeout = 6000;
            string json;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader myStreamReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")))
            {
                json = myStreamReader.ReadToEnd();
            }
            //记录发起接口请求的时间
            lock (HistoryRequest)
            {
                // The timestamp is taken after the response has been read, so the next call's
                // one-second window counts from the end of this one. This branch either updates an
                // existing appId or adds a new one.
                if (HistoryRequest.Where(s => s.Key == appId).Count() > 0)
                {
                    HistoryRequest[appId] = DateTime.Now;
                }
                else
                {
                    HistoryRequest.Add(appId, DateTime.Now);
                }
            }
            string result = "";
            if (!string.IsNullOrWhiteSpace(json))
            {
                dynamic data = Toolkit.Json.JsonService.DeserializeToObject(json);
                if (data != null)
                {
                    // Each non-blank dst in trans_result is kept and joined with newlines, so a
                    // source returned as several entries comes back as one string. An error body
                    // without trans_result leaves result empty.
                    if (data.trans_result != null && data.trans_result.Length > 0)
                    {
                        List<string> result_list = new List<string>();
                        foreach (var item in data.trans_result)
                        {
                            if (item != null && !string.IsNullOrWhiteSpace(item.dst))
                            {
                                result_list.Add(item.dst);
                            }
                        }
                        result = string.Join(Environment.NewLine, result_list);
                    }
                }
            }
            // An empty result is logged with the appId, source text and raw JSON to a daily
            // TranslateDebugBaidu file, and "" is returned rather than an exception.
            if (string.IsNullOrWhiteSpace(result))
            {
                LogService.LogTxtText(appId + Environment.NewLine + srcText + Environment.NewLine + json, "TranslateDebugBaidu" + DateTime.Now.ToString("yyyyMMdd"));

            }
            return result;
        }

        /// <summary>
        /// 转为繁体
        /// </summary>
        /// <param name="strSimple"></param>
        /// <returns></returns>
        public static string ToTraditionalChinese(string strSimple)
        {
            // Script conversion runs locally through Visual Basic's StrConv and makes no network
            // call.
            return Strings.StrConv(strSimple, VbStrConv.TraditionalChinese, 0);
        }

        /// <summary>
        /// 转为简体
        /// </summary>
        /// <param name="strTraditional"></param>
        /// <returns></returns>
        public static string ToSimplifiedChinese(string strTraditional)
        {
            return Strings.StrConv(strTraditional, VbStrConv.SimplifiedChinese, 0);
        }


        /// <summary>
        /// Cached credential JSON; it stays blank when the setting is missing or empty.
        /// </summary>
        private static string _public_key_json = null;
        public static string public_key_json
        {
            get
            {
                // Reloads on every get while the cache is blank, so a missing setting or empty
                // file is retried on each access instead of being remembered.
                if (_public_key_json == null || string.IsNullOrWhiteSpace(_public_key_json))
                {
                    _public_key_json = "";
                    string local_public_key_json_path = "";
                    if (ConfigService.AppSettings["local_public_key_json_path"] != null && !string.IsNullOrWhiteSpace(ConfigService.AppSettings["local_public_key_json_path"]))
                    {
                        local_public_key_json_path = ConfigService.AppSettings["local_public_key_json_path"].ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(local_public_key_json_path))
                    {
                        _public_key_json = TextService.GetTextFromFilePath(local_public_key_json_path);
                    }
                }
                return _public_key_json;
            }

            // Assignments are ignored; the value comes only from the configured file.
            set { }
        }

        public static string TranslateTextByGoogle(string src_text, string to_lan, string from_lan = "", string key_json = "public_key")
        {
            // Changes the process-wide console output encoding as a side effect of every call.
            Console.OutputEncoding = Encoding.Unicode;
            // The literal "public_key" selects the configured credential; any other value is used
            // as the credential JSON itself.
            if (key_json == "public_key")
            {
                key_json = public_key_json;
            }
            if (to_lan == "en")
            {
                to_lan = "zh";
            }
            if (to_lan == "ifs_public_online")
            {
                to_lan = "zh";
            }
            // "zh-CN", "cn" and "zh_CN" all collapse to "zh", and "zh-TW" becomes "zh-Hant",
            // before the client sees them.
            if (to_lan == "zh-CN")
            {
                to_lan = "zh";
            }
            if (to_lan == "cn" || to_lan == "zh_CN")
            {
                to_lan = "zh";
            }
            if (to_lan == "zh-TW")
            {
                to_lan = "zh-Hant";
            }
            // A new client is built from the credential JSON on every call.
            TranslationClient client = TranslationClient.Create(GoogleCredential.FromJson(key_json));
            // A blank source language becomes null, so no source language is sent with the
            // request.
            if (string.IsNullOrWhiteSpace(from_lan))
            {
                from_lan = null;
            }
            TranslationResult result = client.TranslateText(src_text, to_lan, from_lan);
            return result.TranslatedText;
        }

        public static List<string> TranslateTextByGoogleBatch(List<string> src_text_list, string to_lan, string from_lan = null, string key_json = "public_key")
        {
            // Uses the same credential and language-code handling as TranslateTextByGoogle, so a
            // change to one mapping needs the matching change in the other.
            Console.OutputEncoding = Encoding.Unicode;
            if (key_json == "public_key")
            {
                key_json = public_key_json;
            }
            if (to_lan == "en")
            {
                to_lan = "zh";
            }
            if (to_lan == "ifs_public_online")
            {
                to_lan = "zh";
            }
            if (to_lan == "zh-CN")
            {
                to_lan = "zh";
            }
            if (to_lan == "cn" || to_lan == "zh_CN")
            {
                to_lan = "zh";
            }
            if (to_lan == "zh-TW")
            {
                to_lan = "zh-Hant";
            }
            TranslationClient client = TranslationClient.Create(GoogleCredential.FromJson(key_json));
            if (string.IsNullOrWhiteSpace(from_lan))
            {
                from_lan = null;
            }
            // All texts go out in one client call, and each result is projected to its
            // TranslatedText in the order the client returns them.
            IEnumerable<TranslationResult> result = client.TranslateText(src_text_list, to_lan, from_lan);
            return result.Select(s => s.TranslatedText).ToList();
        }
        #endregion
    }
}
