/*
 * Registry helpers that work on a chosen hive and view, 64-bit HKLM by default, and turn every
 * exception into false or null. They read a product's entry under the Windows Uninstall key into
 * ProductInfo, write a set of values into an existing key, and delete keys either outright or only
 * when empty.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using Uninstall.Models;

namespace Uninstall.Utils
{
    public static class RegistryHelper
    {
        public static bool TryDelete(string subkey, RegistryHive hKey = RegistryHive.LocalMachine, RegistryView view = RegistryView.Registry64)
        {
            try
            {
                using (RegistryKey rk = RegistryKey.OpenBaseKey(hKey, view))
                {
                    // Because throwOnMissingSubKey is false, an absent key is not an error; a key
                    // that still has subkeys throws, which gives false.
                    rk.DeleteSubKey(subkey, false); // 类注册表键  
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryDeleteIfEmpty(string subkey, RegistryHive hKey = RegistryHive.LocalMachine, RegistryView view = RegistryView.Registry64)
        {
            try
            {
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(hKey, view))
                {
                    using (var rk = regKey.OpenSubKey(subkey)) // 类注册表键  
                    {
                        // Deletes only a key with neither subkeys nor values; a missing key is
                        // left alone and the method still returns true.
                        if (rk != null && rk.SubKeyCount == 0 && rk.ValueCount == 0)
                        {
                            regKey.DeleteSubKey(subkey, false);
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static ProductInfo GetProductInfo(string productCode, RegistryHive hKey = RegistryHive.LocalMachine, RegistryView view = RegistryView.Registry64)
        {
            if (string.IsNullOrWhiteSpace(productCode))
            {
                return null;
            }
            try
            {
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(hKey, view))
                {
                    using (var rk = regKey.OpenSubKey($"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{productCode}")) // 类注册表键  
                    {
                        if (rk == null)
                        {
                            return null;
                        }
                        // Each value missing from the key becomes an empty string, so every
                        // property is a non-null string whenever the key exists.
                        return new ProductInfo
                        {
                            Comments = rk.GetValue("Comments", "").ToString(),
                            DisplayName = rk.GetValue("DisplayName", "").ToString(),
                            DisplayVersion = rk.GetValue("DisplayVersion", "").ToString(),
                            InstallDate = rk.GetValue("InstallDate", "").ToString(),
                            InstallLocation = rk.GetValue("InstallLocation", "").ToString(),
                            Publisher = rk.GetValue("Publisher", "").ToString(),
                            QuietUninstallString = rk.GetValue("QuietUninstallString", "").ToString(),
                        };
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        public static bool TrySetValue(string subkey, Dictionary<string, object> items, RegistryHive hKey = RegistryHive.LocalMachine, RegistryView view = RegistryView.Registry64)
        {
            try
            {
                using (RegistryKey regKey = RegistryKey.OpenBaseKey(hKey, view))
                {
                    // The key is opened for writing but not created. If it is missing, rk is null
                    // and the first SetValue fails, giving false; values written before a failure
                    // stay written. The kind of each value follows its .NET type, for example an
                    // int becomes a DWORD.
                    using (var rk = regKey.OpenSubKey(subkey, true)) // 类注册表键  
                    {
                        foreach (var item in items)
                        {
                            rk.SetValue(item.Key, item.Value);
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
