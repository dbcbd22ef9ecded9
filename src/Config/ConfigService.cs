using System.Collections.Specialized;
using System.Configuration;
using Toolkit.Json;
using Toolkit.Model;
using Toolkit.Web;

namespace Toolkit.Config
{
    public class ConfigService
    {
        /// <summary>
        /// The application's appSettings; an absent key reads as null.
        /// </summary>
        public static NameValueCollection AppSettings => ConfigurationManager.AppSettings;

        /// <summary>
        /// Asks the remote config endpoint for a key's value; "" when it has none.
        /// </summary>
        public static string GetRemoteServerConfig(string key, string url, string auth)
        {
            var reply = WebService.GetHttpResponse(string.Format("{0}?Auth={1}&key={2}", url, auth, System.Web.HttpUtility.UrlEncode(key)));
            var result = string.IsNullOrWhiteSpace(reply) ? null : JsonService.DeserializeFromString<BaseActionResult>(reply);
            if (result == null || !result.Success || result.Result == null)
            {
                return "";
            }
            return result.Result.ToString();
        }
    }
}
