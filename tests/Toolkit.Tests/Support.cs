using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Toolkit.Common;
using Toolkit.Stubs;
using Xunit;

// The library's state is static (settings, the dynamic address, the proxy), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Toolkit.Tests
{
    public static class Support
    {
        /// <summary>
        /// Sets an appSettings value for this process, or removes it with null.
        /// </summary>
        public static void SetAppSetting(string key, string value)
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            if (value == null)
            {
                settings.Remove(key);
            }
            else
            {
                settings[key] = value;
            }
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "toolkit-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static RemoteServer server;

        /// <summary>
        /// The stub of the remote data service, started once; the library is pointed at it.
        /// </summary>
        public static RemoteServer Remote()
        {
            if (server == null)
            {
                server = new RemoteServer(FreePort(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
                server.Start();
            }
            DynamicIPCache.CheckDynamicIPUrl = string.Format("http://127.0.0.1:{0}/MyPlugin/CheckDynamicIP/", server.Port);
            return server;
        }
    }
}
