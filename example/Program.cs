using System;
using Toolkit.Common;

namespace Example
{
    /// <summary>
    /// Scrambles a SKU and hides a URL as a caller of the library would, printing each step.
    /// Usage: Example.exe SKU [URL]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Example.exe SKU [URL]");
                return 1;
            }
            string userId = "1", shopId = "123456";
            var sku = args[0];
            var scrambled = CommonService.encryptSKU(userId, shopId, sku);
            Console.WriteLine("SKU:        {0}", sku);
            Console.WriteLine("scrambled:  {0}", scrambled);
            Console.WriteLine("recovered:  {0}", CommonService.decryptSKU(userId, shopId, scrambled));

            var url = args.Length > 1 ? args[1] : "https://shop.example/item?id=42";
            var hidden = CommonService.EncodeUrl(url);
            Console.WriteLine("URL:        {0}", url);
            Console.WriteLine("hidden:     {0}", hidden);
            Console.WriteLine("recovered:  {0}", CommonService.DecodeUrl(hidden));
            return 0;
        }
    }
}
