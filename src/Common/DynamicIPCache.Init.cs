/*
 * Fetches a JSON status document over HTTP, copies a client IP, an update time and a set of port
 * strings from it into static members of DynamicIPCache, then records when the check ran. The
 * request URL is formatted from CheckDynamicIPUrl, a looked-up suffix and ApiAuth. A nested
 * portConfig string is parsed as a second JSON document. Each value is written only when its key
 * holds a non-empty value, so anything the response omits keeps whatever an earlier call stored.
 */
using Toolkit.Json;
using Toolkit.Web;
using System;
using System.Runtime.CompilerServices;

namespace Toolkit.Common
{
    public partial class DynamicIPCache
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitDynamicIPCache()
        {
            // The HTTP call runs synchronously and the response is bound dynamically; when
            // deserialization yields null, every block below is skipped and only the check time
            // changes.
            dynamic result = JsonService.DeserializeToObject(WebService.GetHttpResponse(string.Format(CheckDynamicIPUrl + Resources.StringLookup.Get(15418), ApiAuth), Resources.StringLookup.Get(9000), 120000, "", null, null, "", "", "", ""));
            if (result != null && !string.IsNullOrEmpty(result.clientip))
            {
                _DynamicIP = result.clientip.ToString();
            }
            if (result != null && !string.IsNullOrEmpty(result.updateTime))
            {
                // When TryParse rejects the value, the out argument still overwrites
                // LastIPUpdateTime with default(DateTime), so a malformed updateTime clears the
                // previous time rather than keeping it.
                DateTime.TryParse(result.updateTime.ToString(), out LastIPUpdateTime);
            }
            if (result != null && !string.IsNullOrEmpty(result.portConfig))
            {
                // portConfig arrives as a string and is parsed again; each port below is also
                // guarded by a null check on this inner result.
                dynamic ports = JsonService.DeserializeToObject(result.portConfig.ToString());
                if (ports != null && !string.IsNullOrEmpty(ports.dataPort))
                {
                    LazdataDataPortTH = ports.dataPort.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortMY))
                {
                    LazdataDataPortMY = ports.dataPortMY.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortID))
                {
                    LazdataDataPortID = ports.dataPortID.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortVN))
                {
                    LazdataDataPortVN = ports.dataPortVN.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortTW))
                {
                    LazdataDataPortTW = ports.dataPortTW.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortSG))
                {
                    LazdataDataPortSG = ports.dataPortSG.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortPH))
                {
                    LazdataDataPortPH = ports.dataPortPH.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.dataPortCB))
                {
                    LazdataDataPortCB = ports.dataPortCB.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.fileServerPort1))
                {
                    FileServerPort1 = ports.fileServerPort1.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.productDataPort))
                {
                    ProductDataPort = ports.productDataPort.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.ecsaleproductDataPort))
                {
                    EcsaleProductDataPort = ports.ecsaleproductDataPort.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.elasticSearchPort))
                {
                    ElasticSearchPort = ports.elasticSearchPort.ToString();
                }
                if (ports != null && !string.IsNullOrEmpty(ports.gpDataPort))
                {
                    // gpDataPort is stored under GaryTestDataPort; the JSON key and the field name
                    // differ.
                    GaryTestDataPort = ports.gpDataPort.ToString();
                }
            }
            // Set even when the request returned nothing, so it marks the last attempt, not the
            // last successful read.
            LastCheckDynamicIPCacheTime = DateTime.Now;
        }
    }
}
