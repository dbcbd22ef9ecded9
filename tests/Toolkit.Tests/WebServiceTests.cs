/*
 * Runs the web helpers against a local HttpListener that echoes each request back as text, so
 * every test can read exactly which method, URL, headers and body went out. Each test class
 * instance starts its own server and stops it in Dispose. The tests cover the licence gate on
 * certain hosts, header and cookie handling, status-code bodies, proxies, timeouts, the RestSharp
 * posts and ping, and a translation call sent through a stub proxy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Toolkit.Translate;
using Toolkit.Web;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// A local listener that answers with what it got: the method and raw URL, the headers, a blank
    /// line and the body. A path /status/N answers that status; /slow answers after three seconds.
    /// </summary>
    public sealed class EchoServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Each server takes its own port from Support.FreePort.
        /// </summary>
        public readonly int Port = Support.FreePort();
        public string Url => "http://127.0.0.1:" + Port + "/";

        public EchoServer()
        {
            // The wildcard host lets the listener also accept proxied requests whose Host header
            // names another site.
            listener.Prefixes.Add("http://+:" + Port + "/");
            listener.Start();
            // GetContext throws once Dispose closes the listener; the empty catch ends the loop
            // quietly, and the background flag keeps this thread from holding the test process
            // open.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Answer(listener.GetContext());
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        private static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var echo = new StringBuilder(request.HttpMethod + " " + request.RawUrl + "\n");
            foreach (string name in request.Headers)
            {
                echo.Append(name + ": " + request.Headers[name] + "\n");
            }
            // The body follows the blank line, so tests can match it with EndsWith.
            echo.Append("\n" + new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
            if (request.Url.AbsolutePath == "/slow")
            {
                Thread.Sleep(3000);
            }
            if (request.Url.AbsolutePath.StartsWith("/status/"))
            {
                // Substring(8) skips the "/status/" prefix, so "/status/404" sets 404.
                context.Response.StatusCode = int.Parse(request.Url.AbsolutePath.Substring(8));
                // A 500 answer has an empty body, which lets the tests tell a body that was read
                // from one that was dropped.
                if (context.Response.StatusCode == 500)
                {
                    echo.Clear();
                }
            }
            var bytes = Encoding.UTF8.GetBytes(echo.ToString());
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class WebServiceTests : IDisposable
    {
        private const string Notice = "此版本允许查询的网站为寻兴城，切勿分享给他人！";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh server that is
        /// disposed after it.
        /// </summary>
        private readonly EchoServer echo = new EchoServer();

        public void Dispose()
        {
            echo.Dispose();
        }

        [Fact]
        public void Licence_check_refuses_joom_urls_and_passes_others()
        {
            try
            {
                // With another account email set, joom hosts are refused and every request helper
                // returns the notice text instead of making a request.
                Support.SetAppSetting("Account.Email", "someone@else.example");
                Assert.False(WebService.checkJoomIdentity("https://www.joom.com/en/products/1"));
                Assert.Equal(Notice, WebService.GetHttpResponse("https://www.joom.com/en/products/1"));
                Assert.Equal(Notice, WebService.PostDataToUrl("https://api.joom.com/x", "a=1"));
                Support.SetAppSetting("Account.Email", null);
                Assert.False(WebService.checkJoomIdentity("https://www.joom.com/"));
                Assert.Equal(Notice, WebService.PostFormDataToUrl("https://www.joom.com/x", new Dictionary<string, string>()));
                Assert.Equal(Notice, WebService.GetHttpResponseByHeader("https://www.joom.com/x", "GET"));
                // Only the host is checked, so a URL that names the domain only in its path
                // passes.
                Assert.True(WebService.checkJoomIdentity("http://whois.cnnic.cn/joom.com"));
                Assert.True(WebService.checkJoomIdentity("https://shop.example/"));
            }
            finally
            {
                // The setting is reset in finally so that a failed assertion cannot leak it into
                // other tests.
                Support.SetAppSetting("Account.Email", null);
            }
        }

        [Fact]
        public void Get_sends_method_referer_cookie_and_reads_error_bodies()
        {
            // The method text is trimmed and upper-cased, so " delete " goes out as DELETE.
            var reply = WebService.GetHttpResponse(echo.Url + "a?b=1", " delete ", referer: "http://ref.example/", cookie: "k=v", ContentType: "text/plain");
            Assert.StartsWith("DELETE /a?b=1\n", reply);
            Assert.Contains("Referer: http://ref.example/\n", reply);
            Assert.Contains("Cookie: k=v\n", reply);
            Assert.Contains("Accept-Language: zh-CN,zh;q=0.8\n", reply);
            // Any content type asked for is sent as a form.
            Assert.Contains("Content-Type: application/x-www-form-urlencoded\n", reply);
            // A 400 body is still read and returned, while the 500 answer comes back empty.
            Assert.StartsWith("GET /status/400", WebService.GetHttpResponse(echo.Url + "status/400"));
            Assert.Equal("", WebService.GetHttpResponse(echo.Url + "status/500"));
            // Through a proxy, the listener gets the other host's absolute URL.
            Assert.StartsWith("GET http://shop.example/p\n", WebService.GetHttpResponse("http://shop.example/p", "get", proxy: "127.0.0.1:" + echo.Port));

            // Extra headers are added one by one, and a fixed User-Agent is sent when none is
            // given.
            var byHeader = WebService.GetHttpResponseByHeader(echo.Url + "h", "GET", headers: new Dictionary<string, string> { { "X-Token", "t1" } });
            Assert.Contains("X-Token: t1\n", byHeader);
            Assert.Contains("User-Agent: imitated as a human to open webpage directly\n", byHeader);
            // The proxy host and port are given separately here and make the same absolute-URL
            // request line.
            var byProxy = WebService.GetHttpResponseByProxy("http://shop.example/q", "GET", proxyHost: "127.0.0.1", proxyPort: echo.Port.ToString());
            Assert.StartsWith("GET http://shop.example/q\n", byProxy);
        }

        [Fact]
        public void Post_sends_the_body_and_sorts_headers()
        {
            // Header names are matched after trimming and without regard to case; Content-Type,
            // Referer and User-Agent go to their own request properties and the others are added
            // as plain headers.
            var reply = WebService.PostDataToUrl(echo.Url + "post", "a=é", headers: new Dictionary<string, string>
            {
                { "content-type", "text/plain" },
                { " Referer ", "http://ref.example/" },
                { "X-Other", "1" },
                { "User-Agent", "my-agent" },
            }, cookie: "k=v");
            Assert.StartsWith("POST ", reply);
            Assert.Contains("Content-Type: text/plain\n", reply);
            Assert.Contains("Referer: http://ref.example/\n", reply);
            Assert.Contains("X-Other: 1\n", reply);
            Assert.Contains("User-Agent: my-agent\n", reply);
            Assert.Contains("Cookie: k=v\n", reply);
            // The length counts UTF-8 bytes.
            Assert.Contains("Content-Length: 4\n", reply);
            Assert.EndsWith("\n\na=é", reply);
            // A 400 body is returned, but a 404 comes back empty from this helper.
            Assert.StartsWith("POST", WebService.PostDataToUrl(echo.Url + "status/400", "x"));
            Assert.Equal("", WebService.PostDataToUrl(echo.Url + "status/404", "x"));

            // Values are URL-encoded with "+" for spaces and lowercase hex, and pairs are joined
            // with "&"; without a ContentType the header is application/x-javascript.
            var form = WebService.PostFormDataToUrl(echo.Url + "form", new Dictionary<string, string> { { "a", "1" }, { "b", "x&y=z é" } }, cookie: "k=v");
            Assert.Contains("Content-Type: application/x-javascript\n", form);
            Assert.Contains("Cookie: k=v\n", form);
            Assert.EndsWith("\n\na=1&b=x%26y%3dz+%c3%a9", form);
            // The ContentType value "form" selects application/x-www-form-urlencoded.
            Assert.Contains("Content-Type: application/x-www-form-urlencoded\n", WebService.PostFormDataToUrl(echo.Url + "form", new Dictionary<string, string>(), ContentType: "form"));
            // Unlike PostDataToUrl, the form helper returns the body of a 404.
            Assert.StartsWith("POST", WebService.PostFormDataToUrl(echo.Url + "status/404", new Dictionary<string, string> { { "a", "1" } }));
            // The listener answers after three seconds; the call gives up at half a second.
            var clock = Stopwatch.StartNew();
            // A timeout gives an empty string rather than an exception.
            Assert.Equal("", WebService.PostFormDataToUrl(echo.Url + "slow", new Dictionary<string, string>(), 500));
            Assert.True(clock.ElapsedMilliseconds < 2500, clock.ElapsedMilliseconds.ToString());
        }

        [Fact]
        public void RestSharp_posts_and_ping_reach_localhost()
        {
            // A string body is sent as JSON, and the cookie string is passed on unchanged.
            var json = WebService2.PostDataToUrlByRestSharp(echo.Url + "json", "{\"a\":1}", cookie: "k=v; s=t", headers: new Dictionary<string, string> { { "X-Token", "t2" } });
            Assert.StartsWith("POST /json\n", json);
            Assert.Contains("X-Token: t2\n", json);
            Assert.Contains("Cookie: k=v; s=t\n", json);
            Assert.Contains("application/json", json);
            Assert.EndsWith("\n\n{\"a\":1}", json);
            // With a dictionary, the pairs go into the query string with %20 for spaces, and the
            // body is empty.
            var query = WebService2.PostDataToUrlByRestSharp(echo.Url + "query", new Dictionary<string, string> { { "a", "1" }, { "b", "x y" } }, cookie: "k=v");
            Assert.StartsWith("POST /query?a=1&b=x%20y\n", query);
            Assert.Contains("Cookie: k=v\n", query);
            Assert.EndsWith("\n\n", query);

            Assert.True(WebService2.PingHost("127.0.0.1"));
            Assert.Equal("127.0.0.1", WebService2.GetDomainIP("127.0.0.1"));
            // localhost may resolve to either IPv4 or IPv6.
            Assert.Contains(WebService2.GetDomainIP("localhost"), new[] { "127.0.0.1", "::1" });
            // The listener answers after three seconds; each post gives up at half a second.
            var clock = Stopwatch.StartNew();
            Assert.Equal("", WebService2.PostDataToUrlByRestSharp(echo.Url + "slow", "{}", 500));
            Assert.Equal("", WebService2.PostDataToUrlByRestSharp(echo.Url + "slow", new Dictionary<string, string>(), 500));
            Assert.True(clock.ElapsedMilliseconds < 2500, clock.ElapsedMilliseconds.ToString());
        }

        [Fact]
        public void Baidu_translate_api_checks_the_sign_and_throttles_each_app()
        {
            var server = Support.Remote();
            var before = WebRequest.DefaultWebProxy;
            try
            {
                // Routing the default proxy to the stub server sends the translation request
                // there; the old proxy is restored in finally.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
                // A wrong secret makes the signature fail, and the helper returns an empty string.
                Assert.Equal("", TranslateService.TranslateTextByBaidu("你好", "zh", "en", "20200101", "wrong-secret"));
                var clock = Stopwatch.StartNew();
                var result = TranslateService.TranslateTextByBaidu("你好 世界\n猫", "zh", "en", "20200101", "stub-secret");
                // The same app id was used moments before, so this request is held back and takes
                // at least 1.4 s; the translated lines come back joined with Environment.NewLine.
                Assert.True(clock.ElapsedMilliseconds >= 1400, clock.ElapsedMilliseconds.ToString());
                Assert.Equal("hello world" + Environment.NewLine + "cat", result);
                // "cht" goes out as "zh".
                Thread.Sleep(1100);
                Assert.Equal("你好", TranslateService.TranslateTextByBaidu("hello", "en", "cht", "20200101", "stub-secret"));
                clock.Restart();
                // A different app id has no recent request, so it is not delayed; the stub rejects
                // it and the result is empty.
                Assert.Equal("", TranslateService.TranslateTextByBaidu("你好", "zh", "en", "another-app", "x"));
                Assert.True(clock.ElapsedMilliseconds < 1000);
            }
            finally
            {
                WebRequest.DefaultWebProxy = before;
            }
        }
    }
}
