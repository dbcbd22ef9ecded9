namespace Toolkit.ElaticEarch
{
    /// <summary>
    /// URL templates and field names of the remote data service: {0} the endpoint, {1} ApiAuth.
    /// </summary>
    public class Const
    {
        public const string LazadaProductDetail_URL = "{0}?Auth={1}&item_id={2}&country={3}";
        public const string TaobaoProductDetail_URL = "{0}?Auth={1}&item_id={2}";
        public const string TaobaoProductDetail_URL_CouponOrKeyWord = "{0}?Auth={1}&keyword={2}&adzone_id={3}&page_no={4}";
        public const string PingduoduoKeyword_URL = "{0}?Auth={1}&keyword={2}&current_page={3}&max_page={4}&need_recrawl_all={5}&flip={6}";
        public const string CustomProductDetail_URL = "{0}?Auth={1}&data_id={2}";
        public const string Translate_BaiduURL = "{0}?Auth={1}&from={2}&to={3}&api_key={4}&secret_key={5}&user_id={6}";
        public const string Translate_BingURL = "{0}?Auth={1}&from={2}&to={3}&subscription_key={4}&user_id={5}";
        public const string Translate_GoogleURL = "{0}?Auth={1}&from={2}&to={3}&user_id={4}";
        public const string ImageText_BaiduURL = "{0}?Auth={1}&image_url={2}&api_key={3}&secret_key={4}&user_id={5}";
        public const string Fenci_JiebaURL = "{0}?Auth={1}&text={2}&user_id={3}";
        /// <summary>
        /// The success key of every reply.
        /// </summary>
        public const string ResultFlagParam = "success";
        public const string TranslateSrcParam = "src";
        public const string TranslateSecretParam = "secret";
        /// <summary>
        /// Marks an error inside a translation reply.
        /// </summary>
        public const string TranslateErrorFlag = "error_code";
    }
}
