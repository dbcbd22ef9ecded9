/*
 * Wraps a set of remote HTTP services (product detail lookup, keyword and coupon search,
 * translation, image text reading and word segmentation) behind static methods. Each method fills
 * a URL template from Const with a base address and Cache.ApiAuth from Cache, sends a GET or form
 * POST through WebService, and parses the JSON reply. Most methods check a boolean flag field in
 * the reply, named by Const.ResultFlagParam, before reading "result". On an empty answer they move
 * Cache.RemoteElaticEarchUrlCheckTime one hour into the past and call themselves once more with
 * try_count raised to 1. The class keeps no state of its own; that Cache timestamp is the only
 * value they write.
 */
using System;
using Toolkit.Common;
using Toolkit.Json;
using Toolkit.Log;
using Toolkit.Model;
using Toolkit.Web;
using static Toolkit.Web.WebService;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;
using System.Linq;

namespace Toolkit.ElaticEarch
{
	/// <summary>
	/// All members are static and share nothing but Cache, so calls carry no order requirement
	/// among themselves.
	/// </summary>
	public class RemoteService
    {
        /// <summary>
        /// Returns the "result" text for one Lazada item, or an empty string after two failed
        /// attempts. item_id is trimmed, so a null item_id throws before any request is sent.
        /// </summary>
        public static string GetLazadaDetailJsonByRemoteES(string item_id, string country, int try_count = 0)
        {
            string result = "";
            // The template gets four arguments in order: base address, auth value, trimmed item id
            // and country.
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.LazadaProductDetail_URL, Cache.RemoteElaticEarchUrl_Lazada, Cache.ApiAuth, item_id.Trim(), country)));
            // The flag is read from a dynamic object, so it must hold a boolean; a reply with the
            // flag false gives the same empty result as no reply at all.
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            // try_count < 1 allows at most two requests per call: the first runs with 0, the retry
            // runs with 1 and does not retry again. A caller that passes 1 or more gets a single
            // request.
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                // The retry starts only after this shared timestamp has been set one hour back.
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetLazadaDetailJsonByRemoteES(item_id, country, try_count);
            }
            return result;
        }

        /// <summary>
        /// Variant that returns the whole BaseActionResult instead of just the result text. It
        /// reads the second Lazada service address, and it retries only when there is no reply or
        /// Success is false; after a failed retry the result can be null.
        /// </summary>
        public static BaseActionResult GetLazadaDetailJsonByRemoteES2(string item_id, string country, int try_count = 0)
        {
            BaseActionResult result = Toolkit.Json.JsonService.DeserializeFromString<BaseActionResult>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.LazadaProductDetail_URL, Cache.RemoteElaticEarchUrl_Lazada2, Cache.ApiAuth, item_id.Trim(), country)));
            // A reply that deserializes with Success true is returned as is, even when its Result
            // is empty.
            if ((result == null || !result.Success) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetLazadaDetailJsonByRemoteES2(item_id, country, try_count);
            }
            return result;
        }

        /// <summary>
        /// Same flow as the Lazada lookup but without a country argument. The template gets base
        /// address, auth and trimmed id.
        /// </summary>
        public static string GetTaobaoDetailJsonByRemoteES(string item_id, int try_count = 0)
        {
            string result = "";
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.TaobaoProductDetail_URL, Cache.RemoteElaticEarchUrl_Taobao, Cache.ApiAuth, item_id.Trim())));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetTaobaoDetailJsonByRemoteES(item_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Coupon or keyword search. There is no retry here: a failed or unflagged answer returns
        /// an empty string at once. The search term is URL-encoded, without trimming.
        /// </summary>
        public static string GetTaobaoDetailJsonByRemoteES_Coupon(string CouponOrKeyWord, int try_count = 0, string adzone_id = "", int page_no = 1)
        {
            string result = "";
            // The template gets base address, auth, encoded term, adzone_id and page_no, in that
            // order; an empty adzone_id is formatted as an empty string.
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.TaobaoProductDetail_URL_CouponOrKeyWord, Cache.RemoteElaticEarchUrl_Taobao_CouponOrKeyWord, Cache.ApiAuth, HttpUtility.UrlEncode(CouponOrKeyWord), adzone_id, page_no)));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Fills the Taobao detail template with the Pingduoduo base address, so both share one URL
        /// shape. Retry and empty-result rules match the Lazada lookup.
        /// </summary>
        public static string GetPingduoduoDetailJsonByRemoteES(string item_id, int try_count = 0)
        {
            string result = "";
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.TaobaoProductDetail_URL, Cache.RemoteElaticEarchUrl_Pingduoduo, Cache.ApiAuth, item_id.Trim())));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetPingduoduoDetailJsonByRemoteES(item_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Fetches one keyword search page and reports in Message whether more pages exist, as the
        /// text "True" or "False".
        /// </summary>
        public static BaseActionResult GetPingduoduoKeywordJsonByRemoteES(string keyword, int current_page = 1, int  max_page = 1,bool need_recrawl_all=false,string flip="", int try_count = 0)
        {
            string result_str = "";
            bool has_more = false;

            // need_recrawl_all is formatted as "True" or "False", because string.Format renders
            // bool values that way. The keyword and flip are URL-encoded.
            var obj = Toolkit.Json.JsonService.DeserializeFromString<BaseActionResult>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.PingduoduoKeyword_URL, Cache.RemoteElaticEarchUrl_PingduoduoKeyword, Cache.ApiAuth, HttpUtility.UrlEncode(keyword.Trim()), current_page, max_page,need_recrawl_all, HttpUtility.UrlEncode(flip))));
            if (obj!=null && obj.Success)
            {
                result_str = obj.Result.ToString();
                // TryParse leaves has_more false when Message is null or not a boolean text. For
                // example, Message "true" gives has_more true, which is returned as "True".
                bool.TryParse(obj.Message,out has_more );
            }
            else
            {
                result_str = "";
            }
            if (string.IsNullOrWhiteSpace(result_str) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                // The retry result is returned directly, so the BaseActionResult built below is
                // never wrapped a second time.
                return GetPingduoduoKeywordJsonByRemoteES(keyword, current_page, max_page, need_recrawl_all, flip, try_count);
            }
            // Success tells whether page text came back. Result holds the page text, or an empty
            // string.
            return new BaseActionResult() { Result= result_str, Message =has_more.ToString(),Success=!string.IsNullOrWhiteSpace(result_str)};
        }

        /// <summary>
        /// Looks up a custom product by data_id through Const.CustomProductDetail_URL. It returns
        /// the "result" text, or an empty string after one retry.
        /// </summary>
        public static string GetCustomProductDetailJsonByRemoteES(string data_id, int try_count = 0)
        {
            string result = "";
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.CustomProductDetail_URL, Cache.RemoteElaticEarchUrl_CustomProduct, Cache.ApiAuth, data_id.Trim())));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetCustomProductDetailJsonByRemoteES(data_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Uses the same custom product template with the first Ecsale base address; the flow
        /// matches GetCustomProductDetailJsonByRemoteES.
        /// </summary>
        public static string GetEcsaleProductDetailJsonByRemoteES(string data_id, int try_count = 0)
        {
            string result = "";
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.CustomProductDetail_URL, Cache.RemoteElaticEarchUrl_EcsaleProduct, Cache.ApiAuth, data_id.Trim())));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetEcsaleProductDetailJsonByRemoteES(data_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Identical to the method above except that it reads the second Ecsale base address.
        /// </summary>
        public static string GetEcsaleProductDetailJsonByRemoteES2(string data_id, int try_count = 0)
        {
            string result = "";
            var obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.CustomProductDetail_URL, Cache.RemoteElaticEarchUrl_EcsaleProduct2, Cache.ApiAuth, data_id.Trim())));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetEcsaleProductDetailJsonByRemoteES2(data_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Translates one text through the Baidu service with a form POST and returns the
        /// translated text, or an empty string.
        /// </summary>
        public static string GetTranslateJsonByES_Baidu(string src_text, string from_lan, string to_lan, string api_key = "", string secret_key = "", string user_id = "", int try_count = 0)
        {
            string result = "";
            // This rewrite happens before the URL is built. The retry receives the rewritten
            // to_lan, so the check finds nothing to change the second time.
            if (to_lan == Cache.LANGUAGES_CHT_BAIDU)
            {
                to_lan = Cache.LANGUAGES_ZH_BAIDU;
            }
            // The template takes seven arguments: base address, auth, from_lan, to_lan, api_key,
            // secret_key and user_id. Empty keys are formatted as empty strings.
            string url = string.Format(Const.Translate_BaiduURL, Cache.RemoteElaticEarchUrl_Translate_Baidu, Cache.ApiAuth, from_lan, to_lan, api_key, secret_key, user_id);
            // PostFormDataToUrl URL-encodes the text as a form field; the service decodes it once.
            dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.PostFormDataToUrl(url, new Dictionary<string, string>() { { Const.TranslateSrcParam, src_text }, }));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                result = obj["result"];
            }
            else
            {
                result = "";
            }
            // An answer that is only whitespace also counts as failure and triggers the one retry.
            if (string.IsNullOrWhiteSpace(result) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetTranslateJsonByES_Baidu(src_text, from_lan, to_lan, api_key, secret_key, user_id,try_count);
            }
            return result;
        }

        /// <summary>
        /// Translates a list in one request and returns the translated list, or null. For null or
        /// empty input it returns null without contacting the service.
        /// </summary>
        public static List<string> GetTranslateJsonByESBatch_Baidu(List<string> src_text_list, string from_lan, string to_lan, string api_key = "", string secret_key = "", string user_id = "", int try_count = 0)
        {
            List<string> result = null;
            if (src_text_list == null || src_text_list.Count() == 0)
            {
                return result;
            }
            // For this language pair, no request is made: each text is passed through
            // ToTraditionalChinese and the list keeps the input order and length.
            if (to_lan == Cache.LANGUAGES_CHS && from_lan == Cache.LANGUAGES_ENG)
            {
                if (src_text_list != null && src_text_list.Count() > 0)
                {
                    result = new List<string>();
                    foreach (string src_text in src_text_list)
                    {
                        result.Add(Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text));
                    }
                }
                return result;
            }
            string batch_dst_json = "";
            string url = string.Format(Const.Translate_BaiduURL, Cache.RemoteElaticEarchUrl_Translate_BaiduBatch, Cache.ApiAuth, from_lan, to_lan, api_key, secret_key, user_id);
            // The whole list goes as one JSON array in a single form field, so the reply must be
            // an array in the same order.
            string src_batch = Toolkit.Json.JsonService.SerializeToStringByWebHelper(src_text_list);
            dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.PostFormDataToUrl(url, new Dictionary<string, string>() { { Const.TranslateSrcParam, src_batch }, }));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                // The "result" field is first turned into JSON text, then parsed as a list of
                // strings. If that text is present but cannot be parsed, result is null and no
                // retry follows.
                batch_dst_json = Toolkit.Json.JsonService.DeserializeToObject(obj["result"]);
                result = Toolkit.Json.JsonService.DeserializeFromString<List<string>>(batch_dst_json) ;
            }
            // The retry is decided by the JSON text, not the parsed list, so only a missing or
            // blank result triggers it.
            if (string.IsNullOrWhiteSpace(batch_dst_json) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetTranslateJsonByESBatch_Baidu(src_text_list, from_lan, to_lan, api_key, secret_key, user_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Bing version of the batch call. It has the same local branch and retry rules as the
        /// Baidu batch method, but it passes one subscription key in the URL instead of two keys.
        /// </summary>
        public static List<string> GetTranslateJsonByESBatch_Bing(List<string> src_text_list, string from_lan, string to_lan, string subscription_key = "", string user_id="", int try_count = 0)
        {
            List<string> result = null;
            if (src_text_list == null || src_text_list.Count() == 0)
            {
                return result;
            }
            if (to_lan == Cache.LANGUAGES_CHS && from_lan == Cache.LANGUAGES_ENG)
            {
                if (src_text_list != null && src_text_list.Count() > 0)
                {
                    result = new List<string>();
                    foreach (string src_text in src_text_list)
                    {
                        result.Add(Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text));
                    }
                }
                return result;
            }
            string batch_dst_json = "";
            string url = string.Format(Const.Translate_BingURL, Cache.RemoteElaticEarchUrl_Translate_BingBatch, Cache.ApiAuth, from_lan, to_lan, subscription_key, user_id);
            string src_batch = Toolkit.Json.JsonService.SerializeToStringByWebHelper(src_text_list);
            dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.PostFormDataToUrl(url, new Dictionary<string, string>() { { Const.TranslateSrcParam, src_batch }, }));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                batch_dst_json = Toolkit.Json.JsonService.DeserializeToObject(obj["result"]);
                result = Toolkit.Json.JsonService.DeserializeFromString<List<string>>(batch_dst_json);
            }
            if (string.IsNullOrWhiteSpace(batch_dst_json) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetTranslateJsonByESBatch_Bing(src_text_list, from_lan, to_lan, subscription_key, user_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Picks a translation service by tool name and returns one translated text. An unknown
        /// tool name leaves the result as an empty string, and a null tool throws at Trim.
        /// </summary>
        public static string GetTranslateJsonByES(string src_text, string from_lan, string to_lan, string tool, string key1, string key2 = "", string user_id="")
        {
            string result = "";
            tool = tool.Trim().ToLower();
            // This mapping runs before the local check below. For example, to_lan equal to
            // LANGUAGES_CHT_SHORTKEY with from_lan LANGUAGES_ENG becomes LANGUAGES_CHS, and the
            // text is then converted locally with no request.
            if (to_lan == Cache.LANGUAGES_CHT_SHORTKEY)
            {
                to_lan = Cache.LANGUAGES_CHS;
            }
            if (to_lan == Cache.LANGUAGES_CHT || to_lan == Cache.LANGUAGES_CHS)
            {
                if (from_lan == Cache.LANGUAGES_ENG)
                {
                    return Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text);
                }
            }
            // These are separate ifs, not else-ifs: each matching branch runs, and the last match
            // sets result.
            if (tool == Cache.TRANSLATE_BAIDU)
            {
                result = GetTranslateJsonByES_Baidu(src_text, from_lan, to_lan, key1, key2, user_id);
            }
            if (tool == Cache.TRANSLATE_BING)
            {
                result = GetTranslateJsonByES_Bing(src_text, from_lan, to_lan, key1, user_id);
            }
            if (tool == Cache.TRANSLATE_GOOGLE)
            {
                result = GetTranslateJsonByES_Google(src_text, from_lan, to_lan, key1, user_id);
            }
           
            return result;
        }

        /// <summary>
        /// Batch form of the dispatcher; key2 is passed only to the Baidu batch method.
        /// </summary>
        public static List<string> GetTranslateJsonByESBatch(List<string> src_text_list, string from_lan, string to_lan, string tool,string key1, string key2 = "", string user_id="")
        {
            List<string> result = null;
            tool = tool.Trim().ToLower();
            if (to_lan == Cache.LANGUAGES_CHT_SHORTKEY)
            {
                to_lan = Cache.LANGUAGES_CHS;
            }
            if (to_lan == Cache.LANGUAGES_CHT || to_lan == Cache.LANGUAGES_CHS)
            {
                if (from_lan == Cache.LANGUAGES_ENG)
                {
                    // In this local branch, null or empty input gives an empty list. The
                    // per-service batch methods return null for the same input.
                    List<string> result2 = new List<string>();
                    if (src_text_list != null && src_text_list.Count() > 0)
                    {
                        result2 = new List<string>();
                        foreach(string src_text in src_text_list)
                        {
                            result2.Add(Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text));
                        }
                        
                    }
                    return result2;
                }
            }
            if (tool == Cache.TRANSLATE_BAIDU)
            {
                result = GetTranslateJsonByESBatch_Baidu(src_text_list, from_lan, to_lan, key1, key2, user_id);
            }
            if (tool == Cache.TRANSLATE_BING)
            {
                result = GetTranslateJsonByESBatch_Bing(src_text_list, from_lan, to_lan, key1, user_id);
            }
            if (tool == Cache.TRANSLATE_GOOGLE)
            {
                result = GetTranslateJsonByESBatch_Google(src_text_list, from_lan, to_lan, key1,  user_id);
            }

            return result;
        }

        /// <summary>
        /// Translates one text with Bing and returns an empty string on any failure. Any exception,
        /// including one from the request or the dynamic flag read, is logged and swallowed.
        /// </summary>
        public static string GetTranslateJsonByES_Bing(string src_text, string from_lan, string to_lan, string subscription_key = "", string user_id = "", int try_count = 0)
        {
            string result = "";
            try
            {
                // LANGUAGES_CHS is first rewritten to LANGUAGES_CHT, so an English source with
                // either target ends in the local conversion below.
                if (to_lan == Cache.LANGUAGES_CHS)
                {
                    to_lan = Cache.LANGUAGES_CHT;
                }
                if (to_lan == Cache.LANGUAGES_CHT && from_lan == Cache.LANGUAGES_ENG)
                {
                    return Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text);
                }
                string url = string.Format(Const.Translate_BingURL, Cache.RemoteElaticEarchUrl_Translate_Bing, Cache.ApiAuth, from_lan, to_lan, subscription_key, user_id);
                string result_json = Toolkit.Web.WebService.PostFormDataToUrl(url, new Dictionary<string, string>() { { Const.TranslateSrcParam, src_text }, });
                dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(result_json);
                if (obj != null && obj[Const.ResultFlagParam])
                {
                    result = obj["result"];
                    // The whole raw reply is searched for the error marker, so a flagged success
                    // whose text contains that marker anywhere is still treated as failure.
                    if (result_json.Contains(Const.TranslateErrorFlag))
                    {
                        result = "";
                    }
                }
                else
                {
                    result = "";
                }

                if (string.IsNullOrWhiteSpace(result) && try_count < 1)
                {
                    try_count++;
                    Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                    result = GetTranslateJsonByES_Bing(src_text, from_lan, to_lan, subscription_key, user_id, try_count);

                }
            }
            catch(Exception ex)
            {
                // The outer catch also covers the recursive retry, so an exception in the second
                // attempt ends here too.
                result = "";
                LogService.LogText(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Sends an image address to the Baidu text service and returns the recognized text, or an
        /// empty string. Exceptions are logged and turn into an empty string.
        /// </summary>
        public static string GetTextFromImageByES_Baidu(string src_url, string api_key = "", string secret_key = "", string user_id="", int try_count = 0)
        {
            string result = "";
            try
            {
                // The address goes into the query string, so it is URL-encoded first; the retry
                // gets the raw src_url and encodes it again from scratch.
                string src = System.Web.HttpUtility.UrlEncode(src_url);
                dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.ImageText_BaiduURL, Cache.RemoteElaticEarchUrl_ImageText_Baidu, Cache.ApiAuth, src, api_key, secret_key, user_id)));
                if (obj != null && obj[Const.ResultFlagParam])
                {
                    result = obj["result"];
                }
                else
                {
                    result = "";
                }
                if (string.IsNullOrWhiteSpace(result) && try_count < 1)
                {
                    try_count++;
                    Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                    result = GetTextFromImageByES_Baidu(src_url, api_key, secret_key, user_id, try_count);
                }

            }
            catch(Exception ex)
            {
                LogService.LogText(ex.ToString());
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Translates one text with Google. The key travels in the form body and not in the URL,
        /// which carries only the address, auth, languages and user_id.
        /// </summary>
        public static string GetTranslateJsonByES_Google(string src_text, string from_lan, string to_lan, string key_json = "", string user_id="", int try_count = 0)
        {
            string result = "";
            
            try
            {
                // The rewrites run in sequence, so a value changed by one check is tested again by
                // the later ones. LANGUAGES_CHS becomes LANGUAGES_ZH_CN here, and with an English
                // source that hits the local conversion below.
                if (to_lan == Cache.LANGUAGES_CHS)
                {
                    to_lan = Cache.LANGUAGES_ZH_CN;
                }

                if (to_lan == Cache.LANGUAGES_ZH_BAIDU)
                {
                    to_lan = Cache.LANGUAGES_CHT_BAIDU;
                }

                if (to_lan == Cache.LANGUAGES_ZH_CN_SHORTKEY)
                {
                    to_lan = Cache.LANGUAGES_ZH_TW;
                }

                if (to_lan == Cache.LANGUAGES_ZH_CN && from_lan == Cache.LANGUAGES_ENG)
                {
                    return Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text);
                }

                string url = string.Format(Const.Translate_GoogleURL, Cache.RemoteElaticEarchUrl_Translate_Google, Cache.ApiAuth, from_lan, to_lan,user_id);
                // A key that contains both markers is treated as raw credential JSON and
                // Base64-encoded with Cache.FileCharset. Any other key text, such as one already
                // encoded, is sent unchanged.
                if(key_json.Contains("project_id")&& key_json.Contains("private_key"))
                {
                    key_json = CommonService.EncodeBase64(Cache.FileCharset, key_json);
                }
                // Two form fields are posted: the source text and the key, each under its Const
                // parameter name.
                string result_json = Toolkit.Web.WebService.PostFormDataToUrl(url, new Dictionary<string, string>() { { Const.TranslateSrcParam, src_text },{ Const.TranslateSecretParam, key_json } });
                dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(result_json);
                if (obj != null && obj[Const.ResultFlagParam])
                {
                    result = obj["result"];
                    if (result_json.Contains(Const.TranslateErrorFlag))
                    {
                        result = "";
                    }
                }
                else
                {
                    result = "";
                }

                if (string.IsNullOrWhiteSpace(result) && try_count < 1)
                {
                    try_count++;
                    Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                    // The retry receives the key as it stands after the encoding step above. If
                    // EncodeBase64 gives standard Base64, whose alphabet has no underscore, the
                    // markers cannot match again, so the key is not encoded twice.
                    result = GetTranslateJsonByES_Google(src_text, from_lan, to_lan, key_json, user_id, try_count);

                }
            }
            catch(Exception ex)
            {
                result = "";
                LogService.LogText(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Google batch translation. Unlike the single-text method it has no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        public static List<string> GetTranslateJsonByESBatch_Google(List<string> src_text_list, string from_lan, string to_lan, string key_json = "",string user_id="", int try_count = 0)
        {
            List<string> result = null;
            if (src_text_list == null || src_text_list.Count() == 0)
            {
                return result;
            }
            // This local check runs before any language rewriting. The rewrites below therefore
            // never affect an English-to-LANGUAGES_CHS request.
            if (to_lan == Cache.LANGUAGES_CHS && from_lan == Cache.LANGUAGES_ENG)
            {
                if (src_text_list != null && src_text_list.Count() > 0)
                {
                    result = new List<string>();
                    foreach (string src_text in src_text_list)
                    {
                        result.Add(Toolkit.Translate.TranslateService.ToTraditionalChinese(src_text));
                    }
                }
                return result;
            }
            if (to_lan == Cache.LANGUAGES_ZH_BAIDU)
            {
                to_lan = Cache.LANGUAGES_CHT_BAIDU;
            }

            if (to_lan == Cache.LANGUAGES_ZH_CN_SHORTKEY)
            {
                to_lan = Cache.LANGUAGES_ZH_TW;
            }

            if (to_lan == Cache.LANGUAGES_ENG_FULL)
            {
                to_lan = Cache.LANGUAGES_ENG;
            }

            // Because LANGUAGES_CHS was handled above only for an English source, a LANGUAGES_CHS
            // target with another source still reaches this mapping to LANGUAGES_ZH_GOOGLE.
            if (to_lan == Cache.LANGUAGES_CHS || to_lan == Cache.LANGUAGES_CHT)
            {
                to_lan = Cache.LANGUAGES_ZH_GOOGLE;
            }

            if (to_lan == Cache.LANGUAGES_ZH_TW_SHORTKEY)
            {
                to_lan = Cache.LANGUAGES_ZH_TW_GOOGLE;
            }

            string batch_dst_json = "";
            string url = string.Format(Const.Translate_GoogleURL, Cache.RemoteElaticEarchUrl_Translate_GoogleBatch, Cache.ApiAuth, from_lan, to_lan,user_id);
            string src_batch = Toolkit.Json.JsonService.SerializeToStringByWebHelper(src_text_list);
            // Same key rule as the single-text Google method; the retry receives the possibly
            // encoded key.
            if (key_json.Contains("project_id") && key_json.Contains("private_key"))
            {
                key_json = CommonService.EncodeBase64(Cache.FileCharset, key_json);
            }
            dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(Toolkit.Web.WebService.PostFormDataToUrl(url, new Dictionary<string, string>() { { Const.TranslateSrcParam, src_batch },{ Const.TranslateSecretParam, key_json } }));
            if (obj != null && obj[Const.ResultFlagParam])
            {
                batch_dst_json = Toolkit.Json.JsonService.DeserializeToObject(obj["result"]);
                result = Toolkit.Json.JsonService.DeserializeFromString<List<string>>(batch_dst_json);
            }
            if (string.IsNullOrWhiteSpace(batch_dst_json) && try_count < 1)
            {
                try_count++;
                Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                result = GetTranslateJsonByESBatch_Google(src_text_list, from_lan, to_lan, key_json, user_id, try_count);
            }
            return result;
        }

        /// <summary>
        /// Splits text into words through the Jieba segmentation service and returns the word list,
        /// or null after two failed attempts.
        /// </summary>
        public static List<string> GetFenciByES_Jieba(string text,  string user_id = "",string app_key="", int try_count = 0)
        {
            List<string> result = null;
            // The text goes into the query string of a GET request, so it is URL-encoded.
            string src = System.Web.HttpUtility.UrlEncode(text);
            string tmp_result = Toolkit.Web.WebService.GetHttpResponse(string.Format(Const.Fenci_JiebaURL, Cache.RemoteElaticEarchUrl_Fenci_Jieba, Cache.ApiAuth, src, user_id));
            dynamic obj = Toolkit.Json.JsonService.DeserializeFromString<dynamic>(tmp_result);
            if (obj != null && obj[Const.ResultFlagParam])
            {
                // The raw reply is parsed again here instead of reusing obj. Its "result" member
                // is turned into JSON text and then read as a list of strings.
                result = Toolkit.Json.JsonService.DeserializeFromString<List<string>>(Toolkit.Json.JsonService.DeserializeToObject(Toolkit.Json.JsonService.DeserializeToObject(tmp_result).result));
            }
            // Unlike most methods here, a successful reply with an empty word list also counts as
            // failure and triggers the retry.
            if (result == null || result.Count() == 0)
            {
                if (try_count < 1)
                {
                    try_count++;
                    Cache.RemoteElaticEarchUrlCheckTime = DateTime.Now.AddHours(-1);
                    result = GetFenciByES_Jieba(text, user_id, app_key,try_count);
                }
            }
            return result;
        }

    }
}
