/*
 * Sets the starting values of the static fields of the partial DynamicIPCache class (auth value,
 * endpoint URLs, cached IP and last check time) once, before the type is first used.
 */
using Newtonsoft.Json;
using RestSharp;
using System;

namespace Toolkit.Common
{
    public partial class DynamicIPCache
    {       
        #region 动态代理ip        
        #region 《《动态IP获取》》
        static DynamicIPCache()
        {
            ApiAuth = "YOUR_API_AUTH";
            _LocalElaticEarchUrl = "";
            CheckDynamicIPUrl = "http://api.example:8000/MyPlugin/CheckDynamicIP/";
            RemoteElaticEarchUrl_Base1 = "http://api.example:8000/TikTokKeyWork/UpdateItemInfosDateFrom_RemoteElaticEarch/";
            // Starts one day before the type is first used, so it already lies in the past.
            LastCheckDynamicIPCacheTime = DateTime.Now.AddDays(-1);
            _DynamicIP = "";
            IpAgentAddressCheck = true;
            IpAgentAddress = "";
        }
        #endregion


        #endregion
    }
}
