/*
 * Holds process-wide static settings for service addresses and two cached values: an agent address
 * fetched over HTTP and a dynamic IP refreshed through InitDynamicIPCache. GetIpAgentAddress and
 * the DynamicIP getter both read and write this shared static state without locking.
 */
using System;
using System.Text;

namespace Toolkit.Common
{
    public partial class DynamicIPCache
    {
        public static string ApiAuth = "";
        private static string _LocalElaticEarchUrl = "";
        public static string CheckDynamicIPUrl = "";
        public static string RemoteElaticEarchUrl_Base1 = "";
        public static DateTime LastCheckDynamicIPCacheTime;
        public static DateTime LastIPUpdateTime;
        private static string _DynamicIP = "";
        public static string LazdataDataPortTH = "";
        public static string LazdataDataPortMY = "";
        public static string LazdataDataPortID = "";
        public static string LazdataDataPortVN = "";
        public static string LazdataDataPortTW = "";
        public static string LazdataDataPortSG = "";
        public static string LazdataDataPortPH = "";
        public static string LazdataDataPortCB = "";
        public static string FileServerPort1 = "";
        public static string ProductDataPort = "";
        public static string EcsaleProductDataPort = "";
        public static string ElasticSearchPort = "";
        public static string GaryTestDataPort = "";
        /// <summary>
        /// While true, each GetIpAgentAddress call queries the endpoint. A successful call clears
        /// it, so later calls return the stored address, while a failure leaves it true so the next
        /// call retries.
        /// </summary>
        public static bool IpAgentAddressCheck = true;
        public static string IpAgentAddress = null;
        public static string GetIpAgentAddress()
        {
            if (IpAgentAddressCheck)
            {
                try
                {
                    IpAgentAddress = Web.WebService.GetHttpResponse(String.Format(CheckDynamicIPUrl + "api/GetIpAgent?Auth={0}", ApiAuth), Resources.StringLookup.GetString(9000), 120 * 1000, "", null, null, "", "", "", "");
                    IpAgentAddressCheck = false;
                    return IpAgentAddress;
                }
                catch (Exception e)
                {
                    // The exception is logged rather than rethrown, and the previous
                    // IpAgentAddress is returned, which is null before any successful call.
                    Log.LogService.LogException(e);
                    return IpAgentAddress;
                }
            }
            return IpAgentAddress;
        }

        public static string DynamicIP
        {
            get
            {
                // A refresh runs when the value is empty or whitespace, or when fifteen minutes
                // have passed since LastCheckDynamicIPCacheTime; for example, a check stamped at
                // 10:00 is stale after 10:15.
                if (String.IsNullOrWhiteSpace(_DynamicIP) || LastCheckDynamicIPCacheTime.AddMinutes(15) < DateTime.Now)
                {
                    InitDynamicIPCache();
                }
                return _DynamicIP;
            }
            set
            {
            }
        }
    }
}
