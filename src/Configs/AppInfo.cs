/*
 * Central settings for the uninstaller. The publisher, product name, version and product code are
 * looked up by key in the language resources each time they are read. The executable names and the
 * registry hive and view (64-bit HKLM) are fixed values.
 */
using LantanexUI;
using Microsoft.Win32;
using Uninstall.Utils;

namespace Uninstall.Configs
{
    public class AppInfo
    {
        /// <summary>
        /// Created on first access and then reused, through SingleInstanceBuilder.
        /// </summary>
        public static AppInfo Instance => SingleInstanceBuilder<AppInfo>.Get();
        public string Publisher => CUI.GetLang("L_App_Publisher");
        public string ProductName => CUI.GetLang("L_App_ProductName");
        public string ProductVersion => CUI.GetLang("L_App_ProductVersion");
        public string ProductCode => CUI.GetLang("L_App_ProductCode");

        public string AppNameWithoutExtension => "TorlaVexZip";
        public string AppExeName => $"{AppNameWithoutExtension}.exe";
        public string UninstallFileNameWithoutExtension => "Uninstall";
        public string UninstallFileName => $"{UninstallFileNameWithoutExtension}.exe";
        public RegistryView RegistryView => RegistryView.Registry64;
        public RegistryHive RegistryHive => RegistryHive.LocalMachine;
    }
}
