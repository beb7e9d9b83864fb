/*
 * Keeps values that must last between runs, such as the discount page's claimed counter, in a
 * small JSON file in the user's data folder. Each change is saved at once.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using Uninstall.Utils;

namespace Uninstall.Configs
{
    public class TempConfig
    {
        public static TempConfig Instance => SingleInstanceBuilder<TempConfig>.Get();

        private static string FilePath => Path.Combine(FileHelper.CreateFileDirectoryIfNeed(null), "TempConfig.json");

        private int _claimedCount;

        public TempConfig()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    _claimedCount = (int?)JObject.Parse(File.ReadAllText(FilePath))[nameof(ClaimedCount)] ?? 0;
                }
            }
            catch { }
        }

        public int ClaimedCount
        {
            get => _claimedCount;
            set
            {
                _claimedCount = value;
                try
                {
                    File.WriteAllText(FilePath, new JObject { [nameof(ClaimedCount)] = value }.ToString());
                }
                catch { }
            }
        }
    }
}
