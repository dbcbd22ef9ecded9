/*
 * Supplies process-wide settings for a search cluster and its neighbouring translation,
 * recognition, word-splitting and product-data services. Most remote addresses are recomputed on
 * every read from the host and ports held in Toolkit.Common.DynamicIPCache, so they follow that
 * cache as it changes. The local search address is instead resolved once and kept: from app
 * settings, then a remote config call, then a localhost default. A country-code table is built
 * lazily on first read, and the user fields are plain statics that any caller can overwrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Toolkit.ElaticEarch
{
    /// <summary>
    /// Static settings for search, translation, recognition and product-data endpoints. Every
    /// setter here but RemoteElaticEarchUrlCheckTime's is empty, so those assignments are silently
    /// ignored and values always come from the getters.
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// Codes are plain strings and some collide, so a compared value can't tell which constant
        /// produced it: LANGUAGES_CHT_SHORTKEY and LANGUAGES_CHT_BAIDU are both "cht",
        /// LANGUAGES_ZH_CN and LANGUAGES_ZH_GOOGLE are both "zh-CN", and LANGUAGES_ZH_TW and
        /// LANGUAGES_ZH_TW_GOOGLE are both "zh-TW".
        /// </summary>
        public const string LANGUAGES_CHS = "zh-Hans";
        public const string LANGUAGES_CHT = "zh-Hant";
        public const string LANGUAGES_CHT_SHORTKEY = "cht";
        public const string LANGUAGES_ENG = "en";
        public const string LANGUAGES_ENG_FULL = "english";
        public const string LANGUAGES_ZH_BAIDU = "zh";
        public const string LANGUAGES_CHT_BAIDU = "cht";
        public const string LANGUAGES_ZH_CN = "zh-CN";
        public const string LANGUAGES_ZH_CN_SHORTKEY = "cn";
        public const string LANGUAGES_ZH_TW = "zh-TW";
        public const string LANGUAGES_ZH_TW_SHORTKEY = "tw";
        public const string LANGUAGES_ZH_GOOGLE = "zh-CN";
        public const string LANGUAGES_ZH_TW_GOOGLE = "zh-TW";
        /// <summary>
        /// Tool names in lower case, as the dispatchers compare them.
        /// </summary>
        public const string TRANSLATE_BAIDU = "baidu";
        public const string TRANSLATE_BING = "bing";
        public const string TRANSLATE_GOOGLE = "google";
        public const string FileCharset = "utf-8";
        /// <summary>
        /// Blank means not yet resolved. Only the LocalElaticEarchUrl getter writes it, and once it
        /// holds a value it is never looked up again for the life of the process.
        /// </summary>
        private static string _LocalElaticEarchUrl = "";
        /// <summary>
        /// Read through from the dynamic-IP cache on every access. The getter of
        /// LocalElaticEarchUrl passes it as the credential for the remote config lookup.
        /// </summary>
        public static string ApiAuth { get => Toolkit.Common.DynamicIPCache.ApiAuth; set { } }
        /// <summary>
        /// Unlike the properties, these user fields are writable statics, so an assignment sticks
        /// and is seen by every caller in the process.
        /// </summary>
        public static string CurrentUserId = "";
        public static string CurrentUserName = "";
        public static string ParentUserId = "";
        public static string CurrentShowShopLoginName = "";
        /// <summary>
        /// Despite its name this returns the dynamic-IP check address, not the search host. It is
        /// the base that "/Config/GetValue" is appended to for the remote config lookup.
        /// </summary>
        public static string RemoteElaticEarchUrl_Base { get => Toolkit.Common.DynamicIPCache.CheckDynamicIPUrl; set { } }
        public static string RemoteElaticEarchUrl_Base1 { get => Toolkit.Common.DynamicIPCache.RemoteElaticEarchUrl_Base1; set { } }
        public static string LocalElaticEarchUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_LocalElaticEarchUrl))
                {
                    // A local app setting wins over the remote lookup, which only runs when that
                    // setting is missing or blank.
                    if (Config.ConfigService.AppSettings["LocalElaticEarchUrl"] != null
                        && !string.IsNullOrWhiteSpace(Config.ConfigService.AppSettings["LocalElaticEarchUrl"]))
                    {
                        _LocalElaticEarchUrl = Config.ConfigService.AppSettings["LocalElaticEarchUrl"].ToString().Trim();
                    }
                    else
                    {
                        // The remote answer may itself be blank, which the next check turns into
                        // the localhost default.
                        _LocalElaticEarchUrl = Config.ConfigService.GetRemoteServerConfig("LocalElaticEarchUrl", RemoteElaticEarchUrl_Base + "/Config/GetValue", ApiAuth);
                    }
                    // Because the default fills the field, a failed or empty lookup is not retried
                    // on later reads.
                    if (string.IsNullOrWhiteSpace(_LocalElaticEarchUrl))
                    {
                        _LocalElaticEarchUrl = "http://localhost:9200/";
                    }
                    _LocalElaticEarchUrl = _LocalElaticEarchUrl.Trim();
                    if (!_LocalElaticEarchUrl.EndsWith("/"))
                    {
                        _LocalElaticEarchUrl = _LocalElaticEarchUrl + "/";
                    }
                }
                return _LocalElaticEarchUrl;
            }
            set { }
        }
        /// <summary>
        ///  意外断开后需要检查动态IP信息的时间
        /// </summary>
        public static DateTime RemoteElaticEarchUrlCheckTime { get => Toolkit.Common.DynamicIPCache.LastCheckDynamicIPCacheTime; set => Toolkit.Common.DynamicIPCache.LastCheckDynamicIPCacheTime = value; }
        /// <summary>
        /// Reads the same timestamp as RemoteElaticEarchUrlCheckTime, but its setter is empty, so
        /// the shared time can only be changed through that other property.
        /// </summary>
        public static DateTime RemoteFileServerUrlCheckTime { get => Toolkit.Common.DynamicIPCache.LastCheckDynamicIPCacheTime; set { } }
        public static string RemoteElaticEarchHostUrl
        {
            get
            {
                return string.Format("http://{0}:{1}", Toolkit.Common.DynamicIPCache.DynamicIP, Toolkit.Common.DynamicIPCache.ElasticSearchPort);
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_Lazada
        {
            get
            {
                // Product search URLs follow the index/type/_search pattern. This one and
                // RemoteElaticEarchUrl_Lazada2 share the type but query different indexes.
                return RemoteElaticEarchHostUrl + "/lazadaproduct/lazadaproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_Lazada2
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/lazadaproduct2/lazadaproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_Taobao
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/taobaoproduct_v4/taobaoproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_Pingduoduo
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/pingduoduoproduct/pingduoduoproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_PingduoduoKeyword
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/pingduoduokeyword/pingduoduokeyword/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_Taobao_CouponOrKeyWord
        {
            get
            {
                // The index name differs from the taobaoproduct_v4 one above, while the type is
                // the same.
                return RemoteElaticEarchHostUrl + "/taobaoproductcouponorkeyword/taobaoproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_CustomProduct
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/customproduct/customproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_EcsaleProduct
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/ecsaleproduct/ecsaleproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_EcsaleProduct2
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/ecsaleproduct2/ecsaleproduct/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_Translate_Baidu
        {
            get
            {
                // Translation, recognition and word-splitting URLs use index/_search with no type
                // segment, unlike the product URLs.
                return RemoteElaticEarchHostUrl + "/translate_baidu/_search";
            }
            set { }
        }
        /// <summary>
        /// 调用百度翻译批量接口
        /// </summary>
        public static string RemoteElaticEarchUrl_Translate_BaiduBatch
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/translate_baidu_batch/_search";
            }
            set { }
        }
        /// <summary>
        /// 调用Bing翻译
        /// </summary>
        public static string RemoteElaticEarchUrl_Translate_Bing
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/translate_bing/_search";
            }
            set { }
        }
        /// <summary>
        ///  调用Bing批量翻译
        /// </summary>
        public static string RemoteElaticEarchUrl_Translate_BingBatch
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/translate_bing_batch/_search";
            }
            set { }
        }
        /// <summary>
        /// 调用Google翻译
        /// </summary>
        public static string RemoteElaticEarchUrl_Translate_Google
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/translate_google/_search";
            }
            set { }
        }
        /// <summary>
        /// 调用Google批量翻译
        /// </summary>
        public static string RemoteElaticEarchUrl_Translate_GoogleBatch
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/translate_google_batch/_search";
            }
            set { }
        }
        /// <summary>
        /// 调用百度图文识别
        /// </summary>
        public static string RemoteElaticEarchUrl_ImageText_Baidu
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/imagetext_baidusdk/_search";
            }
            set { }
        }
        /// <summary>
        /// 调用jieba分词
        /// </summary>
        public static string RemoteElaticEarchUrl_Fenci_Jieba
        {
            get
            {
                return RemoteElaticEarchHostUrl + "/fenci_jieba_v2/_search";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_ProductData_Base
        {
            get
            {
                // Uses the same dynamic host as the search URLs but on ProductDataPort.
                // RemoteElaticEarchUrl_EcsaleProductData_Base below differs only in using
                // EcsaleProductDataPort.
                return string.Format("http://{0}:{1}", Toolkit.Common.DynamicIPCache.DynamicIP, Toolkit.Common.DynamicIPCache.ProductDataPort);
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_EcsaleProductData_Base
        {
            get
            {
                return string.Format("http://{0}:{1}", Toolkit.Common.DynamicIPCache.DynamicIP, Toolkit.Common.DynamicIPCache.EcsaleProductDataPort);
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_EcsaleProductData_API
        {
            get
            {
                // Both data bases expose the same "/Api/DataApi" path, so which service answers
                // depends only on the port.
                return RemoteElaticEarchUrl_EcsaleProductData_Base + "/Api/DataApi";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_ProductData
        {
            get
            {
                // This path is the lower-case "/api/product/get", unlike the "/Api/DataApi" paths.
                return RemoteElaticEarchUrl_ProductData_Base + "/api/product/get";
            }
            set { }
        }
        public static string RemoteElaticEarchUrl_ProductData_API
        {
            get
            {
                return RemoteElaticEarchUrl_ProductData_Base + "/Api/DataApi";
            }
            set { }
        }
        /// <summary>
        /// This instance doubles as the lock object in CountryName. Nothing in this class assigns
        /// the field after its initializer, as the property setter is empty.
        /// </summary>
        private static Dictionary<string, string> _CountryName = new Dictionary<string, string>();
        public static Dictionary<string, string> CountryName
        {
            get
            {
                // Filling happens only when the table is empty, under a lock so that concurrent
                // first reads don't both add.
                lock (_CountryName)
                {
                    // Entries are only added here, under the lock, so the count is either 0 or 10.
                    // If a caller later clears the returned dictionary, the next read refills it.
                    if (_CountryName == null || _CountryName.Count() == 0)
                    {
                        // Keys are lower-case two-letter codes and the dictionary uses the default
                        // case-sensitive comparer, so "my" finds an entry while "MY" finds
                        // nothing.
                        _CountryName.Add("my", "马来西亚");
                        _CountryName.Add("th", "泰国");
                        _CountryName.Add("vn", "越南");
                        _CountryName.Add("ph", "菲律宾");
                        _CountryName.Add("sg", "新加坡");
                        _CountryName.Add("id", "印尼");
                        _CountryName.Add("au", "澳大利亚");
                        _CountryName.Add("de", "德国");
                        _CountryName.Add("fr", "法国");
                        _CountryName.Add("uk", "英国");
                    }
                }
                // The shared instance is handed out past the lock, so any change a caller makes to
                // it is seen by every reader.
                return _CountryName;
            }
            set { }
        }
    }
}
