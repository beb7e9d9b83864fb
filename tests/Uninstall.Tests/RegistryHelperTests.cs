/*
 * Checks RegistryHelper against real subkeys it creates under the machine-wide Uninstall key, each
 * with a fresh GUID in its name so runs don't collide.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using Uninstall.Utils;
using Xunit;

namespace Uninstall.Tests
{
    public class RegistryHelperTests
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        [Fact]
        public void GetProductInfo_ReadsInstallLocationOfTheProductCode()
        {
            // The "B" format puts the GUID in braces, the form product codes take as Uninstall
            // subkey names.
            var code = Guid.NewGuid().ToString("B");
            using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey + code))
            {
                key.SetValue("InstallLocation", "/opt/app");
                key.SetValue("DisplayName", "App");
            }

            var info = RegistryHelper.GetProductInfo(code);

            Assert.Equal("/opt/app", info.InstallLocation);
            Assert.Equal("App", info.DisplayName);
            // Publisher is never written, and the test expects an empty string for it, not null.
            Assert.Equal("", info.Publisher);
            // Expects null both for a code with no subkey and for a code of blank text.
            Assert.Null(RegistryHelper.GetProductInfo(Guid.NewGuid().ToString("B")));
            Assert.Null(RegistryHelper.GetProductInfo(" "));
        }

        [Fact]
        public void TrySetValue_WritesIntoAnExistingKeyOnly()
        {
            var name = UninstallKey + "App " + Guid.NewGuid();
            // Disposing at once leaves the key created but empty, ready for TrySetValue.
            Registry.LocalMachine.CreateSubKey(name).Dispose();
            var values = new Dictionary<string, object> { ["UninstallPath"] = "/opt/app/Uninstall.exe" };

            Assert.True(RegistryHelper.TrySetValue(name, values));
            using (var key = Registry.LocalMachine.OpenSubKey(name))
            {
                Assert.Equal("/opt/app/Uninstall.exe", key.GetValue("UninstallPath"));
            }
            // A key name that does not exist must give false.
            Assert.False(RegistryHelper.TrySetValue(name + " missing", values));
        }
    }
}
