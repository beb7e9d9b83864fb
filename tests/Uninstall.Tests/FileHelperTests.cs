/*
 * Checks that FileHelper.GetCurrentPlatform maps the PackageChannel appSetting of a config file to
 * DataServicesPlatform, and that it gives EvritraIntermodal when the file does not exist.
 */
using System.IO;
using TorlaVex.Common.Enums;
using Uninstall.Utils;
using Xunit;

namespace Uninstall.Tests
{
    public class FileHelperTests
    {
        [Fact]
        public void GetCurrentPlatform_ReadsPackageChannelOrFallsBack()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var config = Path.Combine(dir, "TorlaVexZip.exe.config");
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings>" +
                "<add key=\"PackageChannel\" value=\"IntermodalStandAlone\" /></appSettings></configuration>");

            Assert.Equal(DataServicesPlatform.IntermodalStandAlone, FileHelper.GetCurrentPlatform(config));
            // The file at this path is never written, so the fallback value is the one expected.
            Assert.Equal(DataServicesPlatform.EvritraIntermodal, FileHelper.GetCurrentPlatform(Path.Combine(dir, "missing.config")));
        }
    }
}
