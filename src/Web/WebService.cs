/*
 * Static helpers that send one synchronous HTTP request through HttpWebRequest and return the
 * response body as a string. Each method builds and configures a request, sends it, and reads the
 * body. A WebException is caught and turned into the error response's body, a fixed message, or an
 * empty string. GetHttpResponse, GetHttpResponseByHeader, PostDataToUrl and PostFormDataToUrl
 * first pass the URL to checkJoomIdentity; when it fails they return fixed text without sending
 * anything. The three proxy helpers skip that gate and change the process-wide ServicePointManager
 * setting, so their effect outlives the single call.
 */
namespace Toolkit.Web {
  using Config;
  using Microsoft.VisualBasic;
  using RestSharp;
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Net.Http;
  using System.Text;
  using System.Runtime.CompilerServices;
  using File = System.IO.File;

  /// <summary>
  /// Has no fields or instance state; every member is static, so calls share nothing except the
  /// global ServicePointManager flag set by the proxy helpers.
  /// </summary>
  public class WebService {
    /// <summary>
    /// Returns false only when the URL contains the second fixed host string and the configured
    /// "Account.Email" setting differs from the fixed address; every other URL passes. A null url
    /// throws from Contains.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool checkJoomIdentity(string url) {
      var account = ConfigService.AppSettings["Account.Email"];

      // This test runs before the account check, so a URL containing both host strings passes
      // whatever the configured email is.
      if(url.Contains("whois.cnnic.cn")) return true;

      if(url.Contains("joom.com")) {
        if("licensed.user@shop.example".Equals(ConfigService.AppSettings["Account.Email"])) {
          return true;
        }
      }
      else {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Sends a request with the given method and no body, and optionally a proxy, referer and
    /// cookie. It returns the decoded body, the error body, a fixed message, or "".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHttpResponse(string url, string method = "GET", int timeOut = 120000, string referer = "", Encoding encoding = null, string cookie = null, string proxy = "", string ContentType = "", string proxyUser = "", string proxyPassword = "") {
      if(!checkJoomIdentity(url)) {
        return "此版本允许查询的网站为寻兴城，切勿分享给他人！";
      }

      var result = "";
      // A null encoding falls back to UTF-8; it is used only to decode a successful response.
      encoding = encoding ?? Encoding.UTF8;
      var req = WebRequest.CreateHttp(url);
      req.Timeout = timeOut;
      req.UserAgent = "Should be imitated as a human to open webpage directly";
      // A null method throws here; "get " is normalised to "GET".
      req.Method = method.Trim().ToUpper();
      req.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
      req.Headers.Add("Cache-Control", "no-cache");
      if(!string.IsNullOrWhiteSpace(proxy)) {
        var wp = new WebProxy();
        wp.Address = new Uri("http://" + proxy);
        if(!string.IsNullOrWhiteSpace(proxyUser)) {
          wp.Credentials = new NetworkCredential(proxyUser, proxyPassword);
        }
        req.Proxy = wp;
      }
      if (!string.IsNullOrWhiteSpace(ContentType)) {
        req.ContentType = "application/x-www-form-urlencoded";
      }
      if(!string.IsNullOrWhiteSpace(referer)) {
        req.Referer = referer;
      }
      if(!string.IsNullOrEmpty(cookie)) {
        req.Headers.Add("Cookie", cookie);
      }

      try {
        // HttpWebRequest throws WebException for 4xx and 5xx statuses, so those bodies reach the
        // caller only through the catch block.
        var res = req.GetResponse();

        using(var sr = new StreamReader(res.GetResponseStream(), encoding)) {
          result = sr.ReadToEnd();
          sr.Close();
          res.Close();
        }
      }
      catch(WebException we) {
        var response = (HttpWebResponse) we.Response;
        // The fixed message is set first and is replaced if the block below also reads a body.
        if(we.Status == WebExceptionStatus.ConnectionClosed) {
          result = "软件已被封，请尝试更换网络";
        }
        // ContentLength is -1 when the server sends no length. An error body without a length is
        // therefore read only for status 400. Example: a chunked 500 response leaves result as "".
        // A timeout has no response and also yields "".
        if(response != null && (response.ContentLength > 0 || response.StatusCode == HttpStatusCode.BadRequest)) {
          using(var stream = response.GetResponseStream()) {
            // The error body is decoded by StreamReader's default UTF-8 with BOM detection, not by
            // the caller's encoding.
            using(var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        // An error response is closed whether or not it was read, so its connection is freed.
        if(response != null) {
          response.Close();
        }
      }

      return result;
    }

    /// <summary>
    /// Works like GetHttpResponse, except that it takes arbitrary headers, omits the
    /// Accept-Language and Cache-Control headers, and uses a proxy without credentials.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHttpResponseByHeader(string url, string method, int timeOut = 120000, string referer = "", Encoding encoding = null, string cookie = null, string proxy = "", string ContentType = "", Dictionary<string, string> headers = null) {
      if(!checkJoomIdentity(url)) {
        return "此版本允许查询的网站为寻兴城，切勿分享给他人！";
      }

      var result = "";
      encoding = encoding ?? Encoding.UTF8;
      var req = WebRequest.CreateHttp(url);
      req.Timeout = timeOut;
      // Headers.Add throws ArgumentException for restricted names such as User-Agent or Referer,
      // so those must come through their parameters. The UserAgent set just after this loop always
      // wins.
      if(headers != null && headers.Count() > 0) {
        foreach(var header in headers) {
            req.Headers.Add(header.Key, header.Value);
        }
      }
      req.UserAgent = "imitated as a human to open webpage directly";
      req.Method = method.Trim().ToUpper();
      if(!string.IsNullOrWhiteSpace(proxy)) {
        var wp = new WebProxy();
        wp.Address = new Uri("http://" + proxy);
        req.Proxy = wp;
      }
      if(!string.IsNullOrWhiteSpace(referer)) {
        req.Referer = referer;
      }
      if(!string.IsNullOrEmpty(cookie)) {
        // If the headers dictionary already held "Cookie", Add appends this value to that entry
        // rather than replacing it.
        req.Headers.Add("Cookie", cookie);
      }

      try {
        var res = req.GetResponse();

        using(var sr = new StreamReader(res.GetResponseStream(), encoding)) {
          result = sr.ReadToEnd();
          sr.Close();
          res.Close();
        }
      }
      catch(WebException we) {
        var response = (HttpWebResponse) we.Response;
        if(we.Status == WebExceptionStatus.ConnectionClosed) {
          result = "软件已被封，请尝试更换网络";
        }
        if(response != null && (response.ContentLength > 0 || response.StatusCode == HttpStatusCode.BadRequest)) {
          using(var stream = response.GetResponseStream()) {
            using(var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        if(response != null) {
          response.Close();
        }
      }

      return result;
    }

    /// <summary>
    /// Always routes through the proxy built from host, port and credentials; it does not call
    /// checkJoomIdentity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHttpResponseByProxy(string url, string method, int timeOut = 120000, string referer = "", Encoding encoding = null, string cookie = null, string proxyHost = "", string proxyPort = "", string proxyUser = "", string proxyPass = "") {
      var result = "";
      encoding = encoding ?? Encoding.UTF8;
      var req = WebRequest.CreateHttp(url);
      req.Timeout = timeOut;
      req.UserAgent = "Should be imitated as a human to open webpage directly";
      req.Method = method.Trim().ToUpper();
      req.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
      req.Headers.Add("Cache-Control", "no-cache");

      WebProxy proxy = new WebProxy();
      proxy.Address = new Uri(string.Format("http://{0}:{1}", proxyHost, proxyPort));
      // Credentials are attached even when user and password are empty.
      proxy.Credentials = new NetworkCredential(proxyUser, proxyPass);

      // This flag is global: it stops the Expect: 100-continue handshake for every later
      // HttpWebRequest in the process, not only this one.
      ServicePointManager.Expect100Continue = false;
      // Both values restate HttpWebRequest defaults explicitly.
      req.AllowAutoRedirect = true;
      req.KeepAlive = true;

      req.Proxy = proxy;

      if(!string.IsNullOrWhiteSpace(referer)) {
        req.Referer = referer;
      }
      if(!string.IsNullOrEmpty(cookie)) {
        req.Headers.Add("Cookie", cookie);
      }

      try {
        var res = req.GetResponse();

        using(var sr = new StreamReader(res.GetResponseStream(), encoding)) {
          result = sr.ReadToEnd();
          sr.Close();
          res.Close();
        }
      }
      catch(WebException we) {
        var response = (HttpWebResponse)we.Response;
        if(we.Status == WebExceptionStatus.ConnectionClosed) {
          result = "软件已被封，请尝试更换网络";
        }
        if(response != null && (response.ContentLength > 0 || response.StatusCode == HttpStatusCode.BadRequest)) {
          using(var stream = response.GetResponseStream()) {
            using(var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        if(response != null) {
          response.Close();
        }
      }
      return result;
    }

    /// <summary>
    /// Same flow as GetHttpResponseByProxy, except that the proxy endpoint is fixed and only the
    /// credentials come from the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHttpResponseByQingtingProxy(string url, string method, int timeOut = 120000, string referer = "", Encoding encoding = null, string cookie = null, string proxyUser = "", string proxyPass = "") {
      var result = "";
      encoding = encoding ?? Encoding.UTF8;
      var req = WebRequest.CreateHttp(url);
      req.Timeout = timeOut;
      req.UserAgent = "Should be imitated as a human to open webpage directly";
      req.Method = method.Trim().ToUpper();
      req.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
      req.Headers.Add("Cache-Control", "no-cache");

      // The fixed endpoint is parsed on every call; a changed host or port needs no other edits.
      string host = "down.qg.net", port = "17137";
      WebProxy proxy = new WebProxy();
      proxy.Address = new Uri(string.Format("http://{0}:{1}", host, port));
      proxy.Credentials = new NetworkCredential(proxyUser, proxyPass);

      ServicePointManager.Expect100Continue = false;
      req.AllowAutoRedirect = true;
      req.KeepAlive = true;

      req.Proxy = proxy;

      if(!string.IsNullOrWhiteSpace(referer)) {
        req.Referer = referer;
      }
      if(!string.IsNullOrEmpty(cookie)) {
        req.Headers.Add("Cookie", cookie);
      }

      try {
        var res = req.GetResponse();

        using(var sr = new StreamReader(res.GetResponseStream(), encoding)) {
          result = sr.ReadToEnd();
          sr.Close();
          res.Close();
        }
      }
      catch(WebException we) {
        var response = (HttpWebResponse) we.Response;
        if(we.Status == WebExceptionStatus.ConnectionClosed) {
          result = "软件已被封，请尝试更换网络";
        }
        if(response != null && (response.ContentLength > 0 || response.StatusCode == HttpStatusCode.BadRequest)) {
          using(var stream = response.GetResponseStream()) {
            using(var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        if(response != null) {
          response.Close();
        }
      }
      return result;

    }

    /// <summary>
    /// Same flow as GetHttpResponseByProxy with a different fixed proxy endpoint and
    /// caller-supplied credentials.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHttpResponseByAbuyunProxy(string url, string method, int timeOut = 120000, string referer = "", Encoding encoding = null, string cookie = null, string proxyUser = "", string proxyPass = "") {

      var result = "";
      encoding = encoding ?? Encoding.UTF8;
      var req = WebRequest.CreateHttp(url);
      req.Timeout = timeOut;
      req.UserAgent = "Should be imitated as a human to open webpage directly";
      req.Method = method.Trim().ToUpper();
      req.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
      req.Headers.Add("Cache-Control", "no-cache");

      string host = "http-cla.abuyun.com", port = "9030";
      WebProxy proxy = new WebProxy();
      proxy.Address = new Uri(string.Format("http://{0}:{1}", host, port));
      proxy.Credentials = new NetworkCredential(proxyUser, proxyPass);

      ServicePointManager.Expect100Continue = false;
      req.AllowAutoRedirect = true;
      req.KeepAlive = true;

      req.Proxy = proxy;

      if(!string.IsNullOrWhiteSpace(referer)) {
        req.Referer = referer;
      }
      if(!string.IsNullOrEmpty(cookie)) {
        req.Headers.Add("Cookie", cookie);
      }

      try {
        var res = req.GetResponse();

        using(var sr = new StreamReader(res.GetResponseStream(), encoding)) {
          result = sr.ReadToEnd();
          sr.Close();
          res.Close();
        }
      }
      catch(WebException we) {
        var response = (HttpWebResponse) we.Response;
        if(we.Status == WebExceptionStatus.ConnectionClosed) {
          result = "软件已被封，请尝试更换网络";
        }
        if(response != null && (response.ContentLength > 0 || response.StatusCode == HttpStatusCode.BadRequest)) {
          using(var stream = response.GetResponseStream()) {
            using(var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        if(response != null) {
          response.Close();
        }
      }
      return result;

    }

    /// <summary>
    /// POSTs a string body encoded as UTF-8, with optional headers mapped onto request properties
    /// where HttpWebRequest requires it. The response is decoded as UTF-8.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PostDataToUrl(string url, string data, int timeOut = 120000, string cookie = null, Dictionary<string, string> headers = null) {
      if(!checkJoomIdentity(url)) {
        return "此版本允许查询的网站为寻兴城，切勿分享给他人！";
      }

      var result = "";
      var req = WebRequest.CreateHttp(url);
      req.UserAgent = "I`m Chrome ";
      // Setting these two properties creates "User-Agent" and "Content-Type" entries. Caller
      // headers with those names therefore take the first branch and overwrite these defaults.
      req.ContentType = "application/x-www-form-urlencoded";
      if(headers != null && headers.Count() > 0) {
        foreach(var header in headers) {
          // When the header collection already holds this key, ignoring case and surrounding
          // spaces, the stored spelling is lower-cased for the switch, so restricted headers such
          // as "User-Agent" reach their properties; other names overwrite the indexer entry.
          if(req.Headers.AllKeys.Count(s => s.ToLower().Trim() == header.Key.ToLower().Trim()) > 0) {
            var target = req.Headers.AllKeys.Where(s => s.ToLower().Trim() == header.Key.ToLower().Trim()).First();
            switch(target.ToLower().Trim()) {
              case "content-type":
                req.ContentType = header.Value;
                break;
              case "content-length":
                // A non-numeric value throws FormatException here. A valid value is overwritten
                // later by the real byte count anyway.
                req.ContentLength = Int64.Parse(header.Value);
                break;
              case "referer":
                req.Referer = header.Value;
                break;
              case "user-agent":
                req.UserAgent = header.Value;
                break;
              case "accept":
                req.Accept = header.Value;
                break;
              case "connection":
                req.Connection = header.Value;
                break;
              case "expect":
                req.Expect = header.Value;
                break;
              case "transfer-encoding":
                req.TransferEncoding = header.Value;
                req.SendChunked = true;
                break;
              default:
                req.Headers[target] = header.Value;
                break;
            }
            continue;
          }
          else {
            // The key is lower-cased only for matching; the default case adds it with the caller's
            // own spelling.
            var proKey = header.Key.ToLower().Trim();
            switch(proKey) {
              case "content-type":
                req.ContentType = header.Value;
                break;
              case "content-length":
                req.ContentLength = Int64.Parse(header.Value);
                break;
              case "referer":
                req.Referer = header.Value;
                break;
              case "user-agent":
                req.UserAgent = header.Value;
                break;
              case "accept":
                req.Accept = header.Value;
                break;
              case "connection":
                req.Connection = header.Value;
                break;
              case "expect":
                req.Expect = header.Value;
                break;
              case "transfer-encoding":
                req.TransferEncoding = header.Value;
                req.SendChunked = true;
                break;
              default:
                req.Headers.Add(header.Key, header.Value);
                break;
            }
            continue;
          }
        }
      }
      req.Method = "POST";
      if(!string.IsNullOrEmpty(cookie)) {
        // Added after the header loop, so a "Cookie" entry from headers gets this value appended
        // to it rather than replaced.
        req.Headers.Add("Cookie", cookie);
      }
      req.Timeout = timeOut;
      var encoding = Encoding.UTF8;
      // ContentLength counts bytes, not characters. Example: "a=1&b=é" is 7 characters but 8 UTF-8
      // bytes, since é takes two.
      var bytes = encoding.GetBytes(data);
      req.ContentLength = bytes.Length;
      // ContentLength must already be set when the stream opens. Errors from opening or writing
      // the stream are outside the try block and reach the caller.
      var os = req.GetRequestStream();
      os.Write(bytes, 0, bytes.Length);
      os.Close();
      try {
        using(var res = req.GetResponse()) {
          using(var sr = new StreamReader(res.GetResponseStream(), encoding)) {
            result = sr.ReadToEnd();
          }
        }
      }
      catch (WebException we) {
        var response = (HttpWebResponse) we.Response;
        // Unlike the GET helpers, only a 400 body is read here, and ConnectionClosed gets no
        // message. Other failing statuses and timeouts return "".
        if (response != null && response.StatusCode == HttpStatusCode.BadRequest) {
          using (var stream = response.GetResponseStream()) {
            using (var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        if(response != null) {
          response.Close();
        }
      }
      return result;
    }

    /// <summary>
    /// URL-encodes the dictionary into a form body and POSTs it. It returns the response body, or
    /// "" when sending or the request fails and no readable error body comes back.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PostFormDataToUrl(string url, Dictionary<string, string> dataDic, int timeOut = 120000, string cookie = null, string ContentType = "") {
      if(!checkJoomIdentity(url)) {
        return "此版本允许查询的网站为寻兴城，切勿分享给他人！";
      }

      var result = "";
      var list = new List<string>();

      foreach(var item in dataDic) {
        // Only values are encoded; keys are inserted as given. Example: {"q": "a b", "n": "1"}
        // yields "q=a+b" and "n=1", joined in enumeration order as "q=a+b&n=1". A null dictionary
        // throws here.
        list.Add(string.Format("{0}={1}", item.Key, System.Web.HttpUtility.UrlEncode(item.Value)));
      }

      // An empty dictionary produces an empty body.
      string post_data = string.Join("&", list);

      StreamWriter requestWriter = null;


      // Unlike the other helpers, no User-Agent is set on this request.
      var httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
      httpWebRequest.Method = "POST";
      if (!string.IsNullOrWhiteSpace(ContentType)) {
        httpWebRequest.ContentType = "application/x-www-form-urlencoded";
      }else {
        httpWebRequest.ContentType = "application/x-javascript";
      }
      httpWebRequest.Timeout = timeOut;
      if(!string.IsNullOrEmpty(cookie)) {
        httpWebRequest.Headers.Add("Cookie", cookie);
      }

      try {
        // A failure while opening or writing the request stream returns the empty result, as a
        // failed request does below.
        requestWriter = new StreamWriter(httpWebRequest.GetRequestStream());
        requestWriter.Write(post_data);
      }
      catch(Exception) {
        return result;
      }
      finally {
        // Closing the writer flushes and closes the request stream, which must happen before
        // GetResponse so the whole body is sent.
        if(requestWriter != null) {
          requestWriter.Close();
        }
      }
      try {
        // The body is decoded by StreamReader's default UTF-8 with BOM detection.
        using(StreamReader sr = new StreamReader(httpWebRequest.GetResponse().GetResponseStream())) {
          result = sr.ReadToEnd();
          sr.Close();
        }
      }
      catch(WebException ex) {
        var response = (HttpWebResponse) ex.Response;
        // Same rule as the GET helpers: an error body is read when its length is known and
        // positive, or when the status is 400.
        if((response != null && response.ContentLength > 0) || (response != null && response.StatusCode == HttpStatusCode.BadRequest)) {
          using(var stream = response.GetResponseStream()) {
            using(var sr = new StreamReader(stream)) {
              result = sr.ReadToEnd();
            }
          }
        }
        if(response != null) {
          response.Close();
        }
      }
      return result;
    }
  }
}
