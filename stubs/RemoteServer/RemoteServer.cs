// Stand-in for the product's remote data service, which can't be had here: the dynamic-IP check,
// the remote config, the product lookups, translation, image text and Jieba segmentation that
// RemoteService, Cache and DynamicIPCache call, and Baidu's translate API when it is reached as
// the proxy. Every reply is computed from the request and data.json beside this file.
using JiebaNet.Segmenter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Toolkit.Common;

namespace Toolkit.Stubs
{
    public class RemoteServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;
        private readonly Lazy<JiebaSegmenter> segmenter = new Lazy<JiebaSegmenter>(() => new JiebaSegmenter());
        public int Port { get; }

        public RemoteServer(int port, string dataPath)
        {
            Port = port;
            data = JObject.Parse(File.ReadAllText(dataPath, Encoding.UTF8));
            // "+" also takes requests that are sent to this port as a proxy.
            listener.Prefixes.Add(string.Format("http://+:{0}/", port));
        }

        public static void Main(string[] args)
        {
            var dataPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            var server = new RemoteServer(int.Parse(args[0]), dataPath);
            server.Start();
            Console.WriteLine("listening on port {0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(context));
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var query = HttpUtility.ParseQueryString(request.Url.Query);
            var checkPath = (string)data["checkPath"];
            string reply;
            if (path == "/api/trans/vip/translate")
            {
                reply = BaiduApi(query);
            }
            else if (path.StartsWith(checkPath))
            {
                reply = DynamicIp(path.Substring(checkPath.Length).TrimStart('/'), query, request);
            }
            else if (query["Auth"] != DynamicIPCache.ApiAuth)
            {
                reply = Answer(false, null, "Auth");
            }
            else
            {
                reply = DataService(path, query, ReadForm(request));
            }
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                reply = "";
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string DynamicIp(string route, NameValueCollection query, HttpListenerRequest request)
        {
            if (route == "api/GetIpAgent")
            {
                return query["Auth"] == DynamicIPCache.ApiAuth ? (string)data["ipAgent"] : "";
            }
            if (route == "Config/GetValue")
            {
                var value = query["Auth"] == DynamicIPCache.ApiAuth ? data["config"][query["key"] ?? ""] : null;
                return Answer(value != null, (string)value, null);
            }
            var ports = (JObject)data["ports"].DeepClone();
            ports["elasticSearchPort"] = Port.ToString();
            return new JObject
            {
                ["clientip"] = request.RemoteEndPoint.Address.ToString(),
                ["updateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["portConfig"] = ports.ToString(Formatting.None),
            }.ToString(Formatting.None);
        }

        private string DataService(string path, NameValueCollection query, NameValueCollection form)
        {
            var lookups = (JObject)data["lookups"][path];
            if (lookups != null)
            {
                var key = query["item_id"] ?? query["data_id"] ?? query["keyword"];
                if (query["country"] != null)
                {
                    key += ":" + query["country"];
                }
                var record = lookups[key];
                return Answer(record != null, record?.ToString(Formatting.None), null);
            }
            var pages = (JObject)data["pages"][path];
            if (pages != null)
            {
                var keywordPages = (JArray)pages[query["keyword"]];
                int page = int.Parse(query["current_page"]);
                if (keywordPages == null || page < 1 || page > keywordPages.Count)
                {
                    return Answer(false, null, null);
                }
                var more = page < keywordPages.Count && page < int.Parse(query["max_page"]);
                return Answer(true, keywordPages[page - 1].ToString(Formatting.None), more.ToString());
            }
            var translate = (string)data["translate"][path];
            if (translate != null)
            {
                var dictionary = (JObject)data["dictionary"][query["to"]];
                if (dictionary == null)
                {
                    return Answer(true, Unsupported(query["to"]), null);
                }
                if (translate == "single")
                {
                    return Answer(true, Translate(dictionary, form["src"]), null);
                }
                var texts = JsonConvert.DeserializeObject<List<string>>(form["src"]);
                return Answer(true, DoubleEncode(texts.Select(t => Translate(dictionary, t))), null);
            }
            if (path == (string)data["imageText"])
            {
                var text = data["images"][query["image_url"]];
                return Answer(text != null, (string)text, null);
            }
            if (path == (string)data["fenci"])
            {
                var words = segmenter.Value.Cut(query["text"]).Where(w => !string.IsNullOrWhiteSpace(w));
                return Answer(true, DoubleEncode(words), null);
            }
            return null;
        }

        /// <summary>
        /// Baidu's translate API: the sign is the MD5 of appid, text, salt and the appid's secret.
        /// </summary>
        private string BaiduApi(NameValueCollection query)
        {
            // Parameters are read only from the query string, while Baidu's API also accepts them
            // as a POST form body, which this stub ignores.
            var secret = (string)data["baiduApps"][query["appid"] ?? ""];
            var sign = secret == null ? null : CommonService.GetMD5WithString(query["appid"] + query["q"] + query["salt"] + secret);
            var dictionary = (JObject)data["dictionary"][query["to"] ?? ""];
            // An appid with no secret, a wrong sign and a target language missing from the
            // dictionary all get this same Invalid Sign reply, whereas Baidu reports a language it
            // cannot translate to with its own error code.
            if (sign == null || sign != query["sign"] || dictionary == null)
            {
                return new JObject { ["error_code"] = "54001", ["error_msg"] = "Invalid Sign" }.ToString(Formatting.None);
            }
            // Each line of q is translated word by word through the dictionary in data.json. The
            // dst text is therefore a lookup, not Baidu's machine translation.
            var lines = query["q"].Split('\n').Select(line => new JObject { ["src"] = line, ["dst"] = Translate(dictionary, line) });
            return new JObject { ["from"] = query["from"], ["to"] = query["to"], ["trans_result"] = new JArray(lines) }.ToString(Formatting.None);
        }

        /// <summary>
        /// Word by word through the dictionary; an unknown word is kept.
        /// </summary>
        private static string Translate(JObject dictionary, string text)
        {
            return string.Join(" ", text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => (string)dictionary[w] ?? w));
        }

        private static string Unsupported(string language)
        {
            return new JObject { ["error_code"] = "58001", ["error_msg"] = "unsupported language " + language }.ToString(Formatting.None);
        }

        /// <summary>
        /// A list as JSON text inside a JSON string: the library decodes batch and segmentation
        /// results twice.
        /// </summary>
        private static string DoubleEncode(IEnumerable<string> list)
        {
            return JsonConvert.SerializeObject(JsonConvert.SerializeObject(list.ToList()));
        }

        private static string Answer(bool success, string result, string message)
        {
            return new JObject { ["success"] = success, ["result"] = result ?? "", ["message"] = message }.ToString(Formatting.None);
        }

        private static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            var form = new NameValueCollection();
            if (!request.HasEntityBody)
            {
                return form;
            }
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                foreach (var pair in reader.ReadToEnd().Split('&'))
                {
                    var at = pair.IndexOf('=');
                    if (at > 0)
                    {
                        form[pair.Substring(0, at)] = HttpUtility.UrlDecode(pair.Substring(at + 1));
                    }
                }
            }
            return form;
        }
    }
}
