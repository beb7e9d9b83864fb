/*
 * Tests ABPriceTest.DynamicPriceLoad against a one-shot local HTTP listener and checks that
 * GetLocationPriceData afterwards gives what the load returned.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Uninstall.Utils;
using Xunit;

namespace Uninstall.Tests
{
    public class ABPriceTestTests
    {
        /// <summary>
        /// Serves one answer with body from a listener on 127.0.0.1 and fetches the price through it.
        /// </summary>
        private static ABPriceTestModel FetchPrice(string body, string savePath)
        {
            // Port 0 lets the system choose a free port, which is read and released so
            // HttpListener, whose prefix needs a real port, can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (var listener = new HttpListener())
            {
                var url = $"http://127.0.0.1:{port}/";
                listener.Prefixes.Add(url);
                listener.Start();
                // GetContext blocks until the request comes, so serving runs on a pool task while
                // the load below sends it.
                var serve = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
                var model = ABPriceTest.DynamicPriceLoad(url + "price.json?1", savePath, "EvritraIntermodal");
                // Proves the load fetched from this listener, with ten seconds as the bound on
                // waiting.
                Assert.True(serve.Wait(TimeSpan.FromSeconds(10)));
                return model;
            }
        }

        [Fact]
        public void DynamicPriceLoad_SavesAndReadsTheChannelsUninstallPrice()
        {
            var savePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            var model = FetchPrice("{\"abPrice\":{\"EvritraIntermodal\":{\"uninstall\":{\"isOpen\":\"1\",\"price\":\"19.9\"}}}}", savePath);

            Assert.Equal("19.9", model.uninstall.price);
            Assert.Equal("19.9", ABPriceTest.GetLocationPriceData().uninstall.price);

            // With the same savePath, isOpen "0" must give null, and GetLocationPriceData must
            // then give null too.
            Assert.Null(FetchPrice("{\"abPrice\":{\"EvritraIntermodal\":{\"uninstall\":{\"isOpen\":\"0\",\"price\":\"19.9\"}}}}", savePath));
            Assert.Null(ABPriceTest.GetLocationPriceData());
        }
    }
}
