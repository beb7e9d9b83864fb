/*
 * Downloads a JSON price configuration, saves it to a local file and turns one channel's entry
 * into an ABPriceTestModel. DynamicPriceLoad stores the URL, save path and channel in static
 * fields that the later steps read, so it has to run before GetLocationPriceData is useful. A
 * model is returned only when its uninstall section has isOpen equal to "1"; network, file and
 * parse failures give null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Uninstall.Utils
{
    public class ABPriceTest
    {
        public static string price_url;
        public static string dynamicLocationPath;
        public static string ChannelName;

        public static ABPriceTestModel DynamicPriceLoad(string url, string savePath, string channelName)
        {
            try
            {
                ChannelName = channelName;
                price_url = url;
                dynamicLocationPath = savePath;
                return DynamicPriceDown(savePath);
            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Streams the response into savePath in 5 KB chunks, overwriting any existing file, then
        /// parses the saved file instead of the stream.
        /// </summary>
        public static ABPriceTestModel DynamicPriceDown(string savePath)
        {
            try
            {
                ////以字节流的方式请求远程文件 
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(price_url);
                HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
                Stream resStream = response.GetResponseStream();
                //创建文件流与当前要创建的文件进行绑定
                Stream fileStream = new FileStream(savePath, FileMode.Create);
                //创建一个字节数组转载远程文件中的字节流 
                byte[] buffer = new byte[1024 * 5];
                //写入本地文件
                int read = resStream.Read(buffer, 0, buffer.Length);
                while (read > 0)
                {
                    fileStream.Write(buffer, 0, read);
                    read = resStream.Read(buffer, 0, buffer.Length);
                }
                fileStream.Close();
                resStream.Close();
                return dynamicPriceLoadOver();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public static ABPriceTestModel dynamicPriceLoadOver()
        {
            string priceData = "";
            if (File.Exists(dynamicLocationPath))
            {
                priceData = File.ReadAllText(dynamicLocationPath);
            }
            return analyticalPriceData(priceData);
        }

        public static ABPriceTestModel analyticalPriceData(string textContent)
        {
            // The abPrice value is serialised and parsed again so it can be indexed by channel
            // name whatever object type the first pass produced; the channel's entry is then
            // mapped onto the model the same way.
            Dictionary<object, object> priceConfig = JsonConvert.DeserializeObject<Dictionary<object, object>>(textContent);
            if (priceConfig != null)
            {
                priceConfig.TryGetValue("abPrice", out var abPrice);
                var channelPrice = JObject.Parse(JsonConvert.SerializeObject(abPrice))[ChannelName];
                var model = JsonConvert.DeserializeObject<ABPriceTestModel>(JsonConvert.SerializeObject(channelPrice));
                // Example: a channel entry whose uninstall.isOpen is "0" gives null, just as an
                // entry with no uninstall section does.
                if (model.uninstall != null && model.uninstall.isOpen.Equals("1"))
                {
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Parses the file saved by an earlier download without touching the network; a missing or
        /// empty file, or any error, gives null.
        /// </summary>
        public static ABPriceTestModel GetLocationPriceData()
        {
            try
            {
                if (File.Exists(dynamicLocationPath))
                {
                    string priceData = File.ReadAllText(dynamicLocationPath);
                    if (!string.IsNullOrEmpty(priceData))
                    {
                        return analyticalPriceData(priceData);
                    }
                }
                return null;
            }
            catch (Exception)
            {

                return null;
            }

        }

    }

    /// <summary>
    /// One priced option per section of a channel's entry; the property names must match the JSON
    /// keys to be filled.
    /// </summary>
    public class ABPriceTestModel
    {
        public ABPriceModel expert { get; set; }
        public ABPriceModel permanent { get; set; }
        public ABPriceModel year { get; set; }
        public ABPriceModel moon { get; set; }
        public ABPriceModel retain { get; set; }
        public ABPriceModel quit { get; set; }
        public ABPriceModel uninstall { get; set; }
    }

    /// <summary>
    /// Every field is kept as a string, just as it appears in the JSON; isOpen is compared with "1"
    /// to decide whether an offer is active.
    /// </summary>
    public class ABPriceModel
    {
        public string isOpen { get; set; }
        public string discount { get; set; }
        public string price { get; set; }
        public string isflag { get; set; }
        public string orginPrice { get; set; }
    }
}
