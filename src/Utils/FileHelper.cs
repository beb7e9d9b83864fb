/*
 * Mixed helpers for the uninstaller: deletion of files and folders that reports failure as false,
 * role files in a folder under the user's application data, user details kept in the registry, and
 * values from an app configuration file. The registry user_info value is Base64 text with '@' in
 * place of '/'. It is encrypted with DES, using a key and IV taken from the MD5 digest of the Key
 * constant, and it holds UserInfo as JSON. Most readers catch every exception and fall back to a
 * default such as false, "a", "" or -1.
 */
using Microsoft.Win32;
using TorlaVex.Common.Enums;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Uninstall.Utils
{
    public static class FileHelper
    {
        /// <summary>
        /// Hashed with MD5 to give the DES key and IV; changing it makes stored user_info values
        /// unreadable.
        /// </summary>
        private const string Key = "TorlaVexZip";
        /// <summary>
        /// Name of the folder under the application-data directory that holds the role files.
        /// </summary>
        private static readonly string AppName = "TorlaVexZipSEM";
        /// <summary>
        /// With deleteOneByOne, files are removed one at a time, so locked files are skipped and
        /// the rest are still deleted; that path returns true even if some remain. A plain
        /// recursive delete returns false at its first failure.
        /// </summary>
        public static bool TryDeleteDirectory(string path, bool deleteOneByOne = false)
        {
            try
            {
                if (deleteOneByOne)
                {
                    DeleteDirectoryFiles(path);
                }
                else
                {
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch
            {

                return false;
            }
        }
        /// <summary>
        /// Depth-first: the files go first, then each subfolder, then the folder itself, which is
        /// removed only if everything inside it is gone.
        /// </summary>
        private static void DeleteDirectoryFiles(string path)
        {
            foreach (var file in Directory.GetFiles(path))
            {
                TryDeleteFile(file);
            }
            foreach (var directory in Directory.GetDirectories(path))
            {
                DeleteDirectoryFiles(directory);
            }
            TryDeleteDirectoryIfEmpty(path);
        }
        /// <summary>
        /// Non-recursive Directory.Delete throws on a non-empty folder, and that exception becomes
        /// false.
        /// </summary>
        public static bool TryDeleteDirectoryIfEmpty(string path)
        {
            try
            {
                Directory.Delete(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 判断当前文件的父级目录是否是 expectedDirectory 目录
        /// </summary>
        /// <param name="path">当前文件或目录</param>
        /// <param name="expectedDirectory">期待的父级目录名称</param>
        /// <param name="parentPath">期待的父级目录完整路径</param>
        /// <returns></returns>
        public static bool ParentDirectoryIsEquals(string path, string expectedDirectory, out string parentPath)
        {
            parentPath = null;
            try
            {
                // Trailing separators are trimmed so that GetParent gives the real parent: for
                // C:\A\B\ the folder checked is A, not B. A root path has no parent, and the
                // exception that follows gives false.
                path = path.TrimEnd('\\').TrimEnd('/');
                var parentDirectory = Directory.GetParent(path);
                if (string.Equals(parentDirectory.Name, expectedDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    parentPath = parentDirectory.FullName;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        public static bool TryDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch
            {

                return false;
            }
        }

        /// <summary>
        /// 判断此时用户是否为 B 类型
        /// </summary>
        /// <returns></returns>
        public static bool IsRoleB()
        {
            try
            {
                // Role a is the default when the file is missing; the content must be exactly "b",
                // with no whitespace or newline, for role B.
                var roleType = "a";
                string roleFile = CreateUserRoleFilePath("uninstallerRole.txt", "ABTestRoleFile");
                if (File.Exists(roleFile))
                {
                    roleType = File.ReadAllText(roleFile);
                }
                if (!string.IsNullOrEmpty(roleType) && "b".Equals(roleType))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Returns the raw content of uninstallMsg.txt, or "a" when the file is missing or cannot
        /// be read.
        /// </summary>
        public static string UninstallMsgCollect()
        {
            try
            {
                var roleType = "a";
                string roleFile = CreateUserRoleFilePath("uninstallMsg.txt", "ABTestRoleFile");
                if (File.Exists(roleFile))
                {
                    roleType = File.ReadAllText(roleFile);
                }

                return roleType;
            }
            catch (Exception)
            {

                return "a";
            }
        }
        /// <summary>
        /// 获取用户角色配置当前的目录
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        public static string CreateUserRoleFilePath(string fileName, string directoryName)
        {
            // The folder is created even when fileName is empty, and in that case the result is an
            // empty string rather than a path.
            var folder = CreateFileDirectoryIfNeed(directoryName);
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            return Path.Combine(folder, fileName);
        }
        public static string CreateFileDirectoryIfNeed(string directoryName)
        {
            // Example: directoryName ABTestRoleFile gives <application
            // data>\TorlaVexZipSEM\ABTestRoleFile, which is created if absent.
            var folder = GetRootFolder();

            if (!string.IsNullOrEmpty(directoryName))
            {
                folder = Path.Combine(folder, directoryName);
            }
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }
        public static string GetRootFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppName;
        }

        /// <summary>
        /// 判断卸载前用户是否为会员
        /// </summary>
        /// <returns></returns>
        public static bool GetUserMessageIsVip(string AppRegPath)
        {
            try
            {
                // Registry.GetValue returns null when the key is missing, so an absent key or
                // value counts as not VIP, as does a decrypt or JSON failure.
                var value = (string)Registry.GetValue(AppRegPath, "user_info", null);
                if (!string.IsNullOrEmpty(value))
                {
                    var userInfo = JsonConvert.DeserializeObject<UserInfo>(DecryptDES(value));
                    if (userInfo != null)
                    {
                        return userInfo.IsVIP;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取用户登录状态
        /// </summary>
        /// <returns></returns>
        public static bool GetUserLoginState(string AppRegPath)
        {
            try
            {
                // Logged in means the value decrypts to JSON that yields a UserInfo; none of its
                // fields are checked.
                var value = (string)Registry.GetValue(AppRegPath, "user_info", "");
                if (!string.IsNullOrEmpty(value))
                {
                    var userInfo = JsonConvert.DeserializeObject<UserInfo>(DecryptDES(value));
                    return userInfo != null;
                }
                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// 获取用户首次启动至今的天数
        /// </summary>
        /// <param name="AppRegPath"></param>
        /// <returns></returns>
        public static int GetUserActiveDay(string AppRegPath)
        {
            try
            {
                var value = (string)Registry.GetValue(AppRegPath, "first_launch_time", "");
                // Counts whole days since the first launch, truncated: 3 days and 20 hours gives
                // 3. A missing or unparsable value gives -1.
                if (DateTime.TryParse(value, out var result))
                {
                    TimeSpan diff = DateTime.Now - result;
                    return diff.Days;
                }
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }


        }
        public static string DecryptDES(string decryptString)
        {
            // '@' stands in for '/' in the stored Base64, so it is put back before decoding.
            decryptString = decryptString.Replace('@', '/');
            var bytes = ProcessDES(Convert.FromBase64String(decryptString), false);
            return Encoding.UTF8.GetString(bytes);
        }
        private static byte[] ProcessDES(byte[] data, bool isEncrypt)
        {
            using (var cryptoServiceProvider = new DESCryptoServiceProvider())
            {
                // The 16-byte MD5 digest is split: the first 8 bytes are the DES key and the next
                // 8 are the IV.
                var md5Hash = Md5(Key);
                var key = md5Hash.Take(8).ToArray();
                var iv = md5Hash.Skip(8).Take(8).ToArray();
                var transform = isEncrypt ? cryptoServiceProvider.CreateEncryptor(key, iv) : cryptoServiceProvider.CreateDecryptor(key, iv);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, 0, data.Length);
                        // FlushFinalBlock processes the last block and strips the padding; it has
                        // to run before the memory stream is read.
                        cryptoStream.FlushFinalBlock();
                        return memoryStream.ToArray();
                    }
                }
            }
        }
        public static byte[] Md5(string str)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(str)); 
            }         
        }

        public static string GetAPPConfigMsg(string configPath, string key)
        {

            try
            {
                if (File.Exists(configPath))
                {

                    // For dllName, underscores in the stored value become dots.
                    if (key.Equals("dllName"))
                    {
                        return GetKey(configPath, key).Replace("_", ".");
                    }
                    else
                    {
                        return GetKey(configPath, key);
                    }

                }
                else
                {
                    return "";
                }

            }
            catch (Exception)
            {
                return "";
            }

        }

        public static DataServicesPlatform GetCurrentPlatform(string configPath)
        {
            if (File.Exists(configPath))
            {
                var platform = GetKey(configPath, "PackageChannel");
                if (!string.IsNullOrEmpty(platform))
                {
                    // Enum.Parse is case-sensitive and throws on an unknown name, and this method
                    // catches nothing. A missing file or an empty value gives EvritraIntermodal.
                    return (DataServicesPlatform)Enum.Parse(typeof(DataServicesPlatform), platform);
                }
            }
            return DataServicesPlatform.EvritraIntermodal;
        }

        public static string GetKey(string configPath, string key)
        {
            // Opens the file as an executable's config file and reads only its appSettings; a
            // missing key gives an empty string.
            Configuration cfg = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap() { ExeConfigFilename = configPath }, ConfigurationUserLevel.None);
            if (cfg.AppSettings.Settings[key] != null)
            {
                return cfg.AppSettings.Settings[key].Value;
            }
            return string.Empty;
        }
    }
}
