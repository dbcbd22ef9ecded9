/*
 * Sends HTTP POST requests through RestSharp and probes hosts with ICMP ping. Both POST overloads
 * build a new client and request per call and apply the timeout, headers and cookies through
 * AddCookies. They differ only in payload: one sends a JSON body, the other sends the dictionary
 * as query-string parameters. Each returns the response body, or an empty string when there is no
 * response or the body is blank. The ping helpers create and dispose their own Ping and turn a
 * PingException into false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Runtime.CompilerServices;
using RestSharp;
using System.Linq;

namespace Toolkit.Web
{
    public class WebService2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostDataToUrlByRestSharp(string url, string json_data, int timeOut = 2 * 60 * 1000, string cookie = null, Dictionary<string, string> headers = null) 
        {
            string result = "";

            var client = new RestClient(url);

            var request = new RestRequest(url, Method.POST);
            // The default of 2 * 60 * 1000 is 120000 milliseconds, which is two minutes.
            request.Timeout = timeOut;

            if (headers != null && headers.Count() > 0)
            {
                foreach (var kv in headers)
                {
                    request.AddHeader(kv.Key, kv.Value);
                }
            }
            // Cookies are added after the headers, so a Cookie entry in headers is not the path
            // cookies take here.
            AddCookies(request, cookie);

            request.AddJsonBody(json_data);

            IRestResponse response = client.Execute(request);

            // Whitespace-only content counts as no content, so callers cannot tell a blank reply
            // from a failed call, while an error status that has a body still returns that body.
            if (response != null && !string.IsNullOrWhiteSpace(response.Content))
            {
                result = response.Content;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostDataToUrlByRestSharp(string url, Dictionary<string, string> query_parameters, int timeOut = 2 * 60 * 1000, string cookie = null, Dictionary<string, string> headers = null) 
        {
            string result = "";
            var client = new RestClient(url);

            var request = new RestRequest(url, Method.POST);
            request.Timeout = timeOut;
            if (headers != null && headers.Count() > 0)
            {
                foreach (var kv in headers)
                {
                    request.AddHeader(kv.Key, kv.Value);
                }
            }
            AddCookies(request, cookie);
            // These go into the URL's query string even though the verb is POST, and no body is
            // attached.
            if (query_parameters != null && query_parameters.Count() > 0)
            {
                foreach (var kv in query_parameters)
                {
                    request.AddQueryParameter(kv.Key, kv.Value);
                }
            }

            IRestResponse response = client.Execute(request);


            if (response != null && !string.IsNullOrWhiteSpace(response.Content))
            {
                result = response.Content;
            }

            return result;
        }

        /// <summary>
        /// RestSharp sends cookies from its own container and drops a Cookie header, so each
        /// "name=value" pair of the cookie text is added as a cookie.
        /// </summary>
        private static void AddCookies(RestRequest request, string cookie)
        {
            if (string.IsNullOrEmpty(cookie))
            {
                return;
            }
            // For "a=1; b=2" this adds a with value 1 and b with value 2. It splits each pair at
            // the first '=', so "x=y=z" gives name x and value "y=z". Pieces with no '=', or with
            // '=' as their first character, are skipped.
            foreach (var pair in cookie.Split(';'))
            {
                var at = pair.IndexOf('=');
                if (at > 0)
                {
                    request.AddCookie(pair.Substring(0, at).Trim(), pair.Substring(at + 1).Trim());
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            Ping pinger = null;

            try
            {
                pinger = new Ping();
                PingReply reply = pinger.Send(nameOrAddress);
                // Any status other than Success, such as a timeout, yields false rather than an
                // exception.
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }
            finally
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }

            return pingable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDomainIP(string domain)
        {
            string strResIP = "";
            Ping ping = null;
            try
            {
                ping = new Ping();

                PingReply pr = ping.Send(domain);
                // Status is not checked here, so any address the reply carries is returned.
                if (pr != null && pr.Address != null)
                {
                    strResIP = pr.Address.ToString();
                } 
            }
            catch (PingException)
            {
                // Discard PingExceptions and return an empty string;
            }
            finally
            {
                if (ping != null)
                {
                    ping.Dispose();
                }
            }
            return strResIP;
        }

    }
}
