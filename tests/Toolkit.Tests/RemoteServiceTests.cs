/*
 * Runs RemoteService and the address caches against the local server from Support.Remote, which
 * answers the search, translation and image requests. DynamicIPCache keeps the address and ports
 * from its last check, along with the time of that check. The lookups read these values, and after
 * a failed call they ask for the address again and retry once. AskedAddressAgain detects that
 * retry by watching the check time move forward.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Toolkit.Common;
using Toolkit.ElaticEarch;
using Toolkit.Stubs;
using Xunit;

namespace Toolkit.Tests
{
    public class RemoteServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so each fact takes the server from
        /// Support.Remote. Its Port is what the address check reports as the search port.
        /// </summary>
        private readonly RemoteServer server = Support.Remote();

        /// <summary>
        /// Calls a lookup with the address fresh, and tells whether the call asked for the
        /// dynamic address again.
        /// </summary>
        private static bool AskedAddressAgain(Action call)
        {
            // A check time one minute old is recent enough not to trigger a refresh by itself, so
            // a later time can only come from the call asking again.
            var fresh = DateTime.Now.AddMinutes(-1);
            DynamicIPCache.LastCheckDynamicIPCacheTime = fresh;
            call();
            return DynamicIPCache.LastCheckDynamicIPCacheTime > fresh;
        }

        [Fact]
        public void Dynamic_address_and_ports_come_from_the_check()
        {
            // An hour-old check time forces a new check on the next read.
            DynamicIPCache.LastCheckDynamicIPCacheTime = DateTime.Now.AddHours(-1);
            Assert.Equal("127.0.0.1", DynamicIPCache.DynamicIP);
            // The search port is the server's own, so the lookups below reach it.
            Assert.Equal(server.Port.ToString(), DynamicIPCache.ElasticSearchPort);
            Assert.Equal("9401", DynamicIPCache.LazdataDataPortTH);
            Assert.Equal("9403", DynamicIPCache.GaryTestDataPort);
            // The search URLs are built from the checked address and ports.
            Assert.Equal("http://127.0.0.1:" + server.Port + "/lazadaproduct/lazadaproduct/_search", Cache.RemoteElaticEarchUrl_Lazada);
            Assert.Equal("http://127.0.0.1:9402/api/product/get", Cache.RemoteElaticEarchUrl_ProductData);
            // Setting the flag makes the next call fetch the agent address again, and the call
            // clears the flag afterwards.
            DynamicIPCache.IpAgentAddressCheck = true;
            Assert.Equal("127.0.0.1:3128", DynamicIPCache.GetIpAgentAddress());
            Assert.False(DynamicIPCache.IpAgentAddressCheck);
        }

        [Fact]
        public void Local_search_url_comes_from_settings_then_remote_config()
        {
            // The URL is cached in a private static field. Emptying it through reflection makes
            // the getter compute the URL again.
            var cached = typeof(Cache).GetField("_LocalElaticEarchUrl", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                cached.SetValue(null, "");
                Support.SetAppSetting("LocalElaticEarchUrl", null);
                // With no setting, the value comes from the remote config, with a trailing slash
                // added.
                Assert.Equal("http://127.0.0.1:9200/", Cache.LocalElaticEarchUrl);
                cached.SetValue(null, "");
                // A setting wins over the remote config; it is trimmed and given a trailing slash.
                Support.SetAppSetting("LocalElaticEarchUrl", " http://search.local:9300 ");
                Assert.Equal("http://search.local:9300/", Cache.LocalElaticEarchUrl);
            }
            finally
            {
                Support.SetAppSetting("LocalElaticEarchUrl", null);
                // Clearing the field again keeps this fact's value from leaking into others.
                cached.SetValue(null, "");
            }
        }

        [Fact]
        public void Lookups_give_the_record_or_empty_after_one_retry()
        {
            // Ids are trimmed before the lookup.
            Assert.Contains("Lazada lamp", RemoteService.GetLazadaDetailJsonByRemoteES(" 1001 ", "th"));
            Assert.Contains("Lazada fan", RemoteService.GetLazadaDetailJsonByRemoteES2("1002", "my").Result.ToString());
            Assert.Contains("Taobao cup", RemoteService.GetTaobaoDetailJsonByRemoteES("2001"));
            Assert.Contains("2003", RemoteService.GetTaobaoDetailJsonByRemoteES_Coupon("teapot"));
            Assert.Contains("Pinduoduo bag", RemoteService.GetPingduoduoDetailJsonByRemoteES("3001"));
            Assert.Contains("Custom shirt", RemoteService.GetCustomProductDetailJsonByRemoteES("c-1"));
            Assert.Contains("Ecsale shoe", RemoteService.GetEcsaleProductDetailJsonByRemoteES("e-1"));
            Assert.Contains("Ecsale hat", RemoteService.GetEcsaleProductDetailJsonByRemoteES2("e-2"));

            // The keyword search pages through the ids, so page 1 with size 2 gives the first two.
            // Message holds True or False as text, depending on page and size.
            var first = RemoteService.GetPingduoduoKeywordJsonByRemoteES("bag", 1, 2);
            Assert.Equal("[\"3001\",\"3002\"]", first.Result);
            Assert.Equal("True", first.Message);
            Assert.True(first.Success);
            Assert.Equal("False", RemoteService.GetPingduoduoKeywordJsonByRemoteES("bag", 2, 2).Message);
            Assert.Equal("False", RemoteService.GetPingduoduoKeywordJsonByRemoteES("bag", 1, 1).Message);

            // A record that isn't there gives an empty string, after the address is checked again
            // and the call retried.
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetLazadaDetailJsonByRemoteES("1001", "my"))));
            Assert.True(AskedAddressAgain(() => Assert.False(RemoteService.GetLazadaDetailJsonByRemoteES2("9", "my").Success)));
            // No reply at all: the address is asked again and the retry finds the record.
            var port = DynamicIPCache.ElasticSearchPort;
            // Nothing listens on a free port, so the first call gets no reply.
            DynamicIPCache.ElasticSearchPort = Support.FreePort().ToString();
            Assert.True(AskedAddressAgain(() => Assert.Contains("Lazada fan", RemoteService.GetLazadaDetailJsonByRemoteES2("1002", "my").Result.ToString())));
            // The refresh restores the port from the check, which is why the retry reached the
            // server.
            Assert.Equal(port, DynamicIPCache.ElasticSearchPort);
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetTaobaoDetailJsonByRemoteES("9"))));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetPingduoduoDetailJsonByRemoteES("9"))));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetPingduoduoKeywordJsonByRemoteES("shoe").Result)));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetCustomProductDetailJsonByRemoteES("9"))));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetEcsaleProductDetailJsonByRemoteES("9"))));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetEcsaleProductDetailJsonByRemoteES2("9"))));
            // The coupon search makes no retry.
            Assert.False(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetTaobaoDetailJsonByRemoteES_Coupon("kettle"))));
        }

        [Fact]
        public void Single_translations_rewrite_language_codes()
        {
            // A plain call with codes that need no rewriting.
            Assert.Equal("hello world", RemoteService.GetTranslateJsonByES_Baidu("你好 世界", "zh", "en"));
            // Baidu's traditional code goes out as its Chinese code.
            Assert.Equal("你好 世界", RemoteService.GetTranslateJsonByES_Baidu("hello world", "en", "cht"));
            Assert.Equal("สวัสดี โลก", RemoteService.GetTranslateJsonByES_Bing("hello world", "en", "th"));
            // Google: Baidu's "zh" goes out as "cht", the short "cn" as "zh-TW".
            Assert.Equal("妳好 世界", RemoteService.GetTranslateJsonByES_Google("hello world", "en", "zh"));
            Assert.Equal("妳好", RemoteService.GetTranslateJsonByES_Google("bonjour", "fr", "cn", "{\"project_id\":1,\"private_key\":2}"));
            // A reply that carries the error marker counts as empty, after one retry.
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetTranslateJsonByES_Bing("hello", "en", "xx"))));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetTranslateJsonByES_Google("hello", "en", "xx"))));

            // The engine name is trimmed and matched in any case.
            Assert.Equal("cat", RemoteService.GetTranslateJsonByES("猫", "zh", "en", " Baidu ", ""));
            Assert.Equal("สวัสดี", RemoteService.GetTranslateJsonByES("hello", "en", "th", "BING", "key"));
            Assert.Equal("妳好", RemoteService.GetTranslateJsonByES("hello", "en", "zh", "google", ""));
            // An engine name with no branch gives an empty string.
            Assert.Equal("", RemoteService.GetTranslateJsonByES("hello", "en", "th", "deepl", ""));
        }

        [Fact]
        public void Batch_translations_keep_order_and_rewrite_language_codes()
        {
            // Results come back in input order, one per text.
            Assert.Equal(new List<string> { "hello world", "cat" }, RemoteService.GetTranslateJsonByESBatch_Baidu(new List<string> { "你好 世界", "猫" }, "zh", "en"));
            // An empty list gives null, as does the null list below.
            Assert.Null(RemoteService.GetTranslateJsonByESBatch_Baidu(new List<string>(), "zh", "en"));
            Assert.Equal(new List<string> { "สวัสดี", "โลก" }, RemoteService.GetTranslateJsonByESBatch_Bing(new List<string> { "hello", "world" }, "en", "th"));
            // Google: "tw" goes out as "zh-TW", either Chinese as "zh-CN", "english" as "en".
            Assert.Equal(new List<string> { "妳好" }, RemoteService.GetTranslateJsonByESBatch_Google(new List<string> { "bonjour" }, "fr", "tw"));
            Assert.Equal(new List<string> { "你好" }, RemoteService.GetTranslateJsonByESBatch_Google(new List<string> { "bonjour" }, "fr", "zh-Hant"));
            Assert.Equal(new List<string> { "cat" }, RemoteService.GetTranslateJsonByESBatch_Google(new List<string> { "猫" }, "zh", "english"));
            Assert.Null(RemoteService.GetTranslateJsonByESBatch_Google(null, "zh", "en"));

            // The batch dispatcher matches the engine the same way, trimmed and in any case, but
            // an unknown engine gives null here instead of an empty string.
            Assert.Equal(new List<string> { "hello" }, RemoteService.GetTranslateJsonByESBatch(new List<string> { "你好" }, "zh", "en", "baidu", ""));
            Assert.Equal(new List<string> { "โลก" }, RemoteService.GetTranslateJsonByESBatch(new List<string> { "world" }, "en", "th", " Bing", ""));
            Assert.Equal(new List<string> { "妳好" }, RemoteService.GetTranslateJsonByESBatch(new List<string> { "bonjour" }, "fr", "tw", "Google", ""));
            Assert.Null(RemoteService.GetTranslateJsonByESBatch(new List<string> { "hello" }, "en", "th", "deepl", ""));
        }

        [Fact]
        public void Image_text_and_segmentation_come_from_the_service()
        {
            // The reader returns the text recognised in the image. An image with no text gives an
            // empty string after one retry.
            Assert.Equal("Made in Thailand", RemoteService.GetTextFromImageByES_Baidu("http://img.example/label.jpg"));
            Assert.True(AskedAddressAgain(() => Assert.Equal("", RemoteService.GetTextFromImageByES_Baidu("http://img.example/none.jpg"))));
            // The service's segmentation finds the same words as the local segmenter in the text
            // tests.
            var words = RemoteService.GetFenciByES_Jieba("我来到北京清华大学");
            Assert.Contains("清华大学", words);
            Assert.Contains("北京", words);
        }
    }
}
