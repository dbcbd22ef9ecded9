/*
 * Sends a list of strings to the Microsoft Translator v3 endpoint in one POST and returns the
 * translated strings, one per response entry, in the order the response lists them. The call
 * blocks on the HTTP result. A null or empty response yields null rather than an empty list.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.Win32;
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

        #region 文本批量翻译
        public static List<string> TranslateTextByBingBatch(List<string> srcText, string subscriptionKey, string to_lan = "en")
        {
            // Stays null unless the service returns a non-empty array, so callers must check for
            // null.
            List<string> result_text_list = null;
            string host = "https://api.cognitive.microsofttranslator.com";
            string route = "/translate?api-version=3.0&to=" + to_lan;
            List<object> srcText_json_list = new List<object>();
            // Each input becomes one {Text: ...} object, so ["a","b"] serializes to
            // [{"Text":"a"},{"Text":"b"}] and the whole list goes out as a single request.
            foreach(string text_item in srcText)
            {
                srcText_json_list.Add(new { Text = text_item });
            }
            var requestBody = JsonConvert.SerializeObject(srcText_json_list);
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage())
            {
                // Build the request.
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(host + route);
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");
                request.Headers.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
                // Send the request and get response.
                dynamic response = System.Web.Helpers.Json.Decode(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result);

                if (response != null && response.Length > 0)
                {
                    result_text_list = new List<string>();
                    foreach(var item in response)
                    {
                        // Only the first translation of each response entry is kept.
                        result_text_list.Add(item.translations[0].text);
                    }
                }
            }

            return result_text_list;
        }

        #endregion
    }
}
