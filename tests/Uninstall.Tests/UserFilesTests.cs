/*
 * Checks what FileHelper, TempConfig and ShortcutHelper read and write under the current user: an
 * encrypted user_info registry value, A/B role files, the persisted claimed counter and a desktop
 * link. Each test writes its own input first, with a GUID-named registry key or fixed file names,
 * and then checks what the helper reads back.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Uninstall.Configs;
using Uninstall.Utils;
using Uninstall.ViewModels;
using Xunit;

namespace Uninstall.Tests
{
    /// <summary>
    /// What the program reads from and writes to the user's registry key and folders.
    /// </summary>
    public class UserFilesTests
    {
        /// <summary>
        /// Writes user_info in the form that FileHelper.DecryptDES reads.
        /// </summary>
        private static string EncryptUserInfo(string json)
        {
            // The MD5 digest of "TorlaVexZip" gives the DES key from its first 8 bytes and the IV
            // from its next 8.
            var md5 = FileHelper.Md5("TorlaVexZip");
            using (var des = new DESCryptoServiceProvider())
            using (var encryptor = des.CreateEncryptor(md5.Take(8).ToArray(), md5.Skip(8).Take(8).ToArray()))
            {
                var data = Encoding.UTF8.GetBytes(json);
                // Base64 output has '/' swapped for '@', as the decrypting side expects.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length)).Replace('/', '@');
            }
        }

        [Fact]
        public void GetUserMessageIsVip_ReadsTheEncryptedUserInfo()
        {
            var keyName = @"HKEY_CURRENT_USER\Software\TorlaVex\Test" + Guid.NewGuid().ToString("N");
            Registry.SetValue(keyName, "user_info", EncryptUserInfo("{\"UserName\":\"u\",\"IsVIP\":true}"));
            Assert.True(FileHelper.GetUserMessageIsVip(keyName));

            Registry.SetValue(keyName, "user_info", EncryptUserInfo("{\"UserName\":\"u\",\"IsVIP\":false}"));
            Assert.False(FileHelper.GetUserMessageIsVip(keyName));

            // Text that is not valid Base64 must make the check give false, not throw.
            Registry.SetValue(keyName, "user_info", "not base64!");
            Assert.False(FileHelper.GetUserMessageIsVip(keyName));
        }

        [Fact]
        public void RoleFiles_ReadTheABTestChoiceWithADefaultOfA()
        {
            var role = FileHelper.CreateUserRoleFilePath("uninstallerRole.txt", "ABTestRoleFile");
            var msg = FileHelper.CreateUserRoleFilePath("uninstallMsg.txt", "ABTestRoleFile");
            // Deleting both files first puts the test in the no-file case, where the role must
            // read as A and the message as "a".
            File.Delete(role);
            File.Delete(msg);
            Assert.False(FileHelper.IsRoleB());
            Assert.Equal("a", FileHelper.UninstallMsgCollect());

            File.WriteAllText(role, "b");
            File.WriteAllText(msg, "b");
            Assert.True(FileHelper.IsRoleB());
            Assert.Equal("b", FileHelper.UninstallMsgCollect());
        }

        [Fact]
        public void ClaimedCount_IsKeptAcrossRuns()
        {
            TempConfig.Instance.ClaimedCount = 537;

            // A new instance reloads from the JSON file, which shows the setter saved the value to
            // disk.
            Assert.Equal(537, new TempConfig().ClaimedCount);
        }

        [Fact]
        public void TryDeleteDesktopShortcut_RemovesTheLinkFromTheDesktop()
        {
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The desktop folder may not exist on a test machine, and CreateDirectory does nothing
            // if it does.
            Directory.CreateDirectory(desktop);
            var link = Path.Combine(desktop, "App.lnk");
            File.WriteAllText(link, "");

            Assert.True(ShortcutHelper.TryDeleteDesktopShortcut("App"));
            Assert.False(File.Exists(link));
            // A null name must give false.
            Assert.False(ShortcutHelper.TryDeleteDesktopShortcut(null));
        }
    }
}
