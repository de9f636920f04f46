/*
 * Builds a YahooFeed and connects it using user and password entries in a Hashtable. It then
 * subscribes to "EUR/USD" with subscription argument 1.
 */
using System.Collections;

namespace YHOOVendor
{
    public class Tester
    {
        public static void Test()
        {
            YahooFeed v = new YahooFeed();
            Hashtable ht = new Hashtable();
            ht["user"] = "tester@mail.example";
            ht["password"] = "PASSWORD_PLACEHOLDER";
            v.Connect(ht);
            v.Subscribe("EUR/USD", new object[] { 1 });
        }
    }
}
