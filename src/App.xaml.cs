/*
 * Decides at startup what the uninstaller does. With the --set-uninstallpath argument it writes
 * the install folder joined with the uninstaller's file name into the product's Uninstall registry
 * key, then shuts down. Otherwise it reads the platform from the installed app's config file and
 * picks a registry prefix from it. It then registers the page sequence and the two uninstall
 * actions on the shared progress view model, which later runs them in registration order. The
 * discount page is added in front only when the user is not flagged as VIP and a per-user registry
 * value equals A.
 */
using CommandLine;
using System;
using System.IO;
using System.Linq;
using Uninstall.Configs;
using Uninstall.Pages;
using Uninstall.Utils;
using Uninstall.ViewModels;
using Microsoft.Win32;
using System.Collections.Generic;
using TorlaVex.Common.Enums;
using Uninstall.Models;

namespace Uninstall
{
    public partial class App
    {
        /// <summary>
        /// These defaults stay in place when no installed product is found. UninstallProgressVm
        /// reads both fields to build the per-user key for its uninstall counter.
        /// </summary>
        public static DataServicesPlatform DataServicesPlatform = DataServicesPlatform.EvritraIntermodal;
        public static string ProgIdPrefix = "TorlaVexZip";
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);

            // The return value is ignored here. Later readers, such as the discount page, use
            // CommandArgs.Value instead.
            CommandArgs.TryParseFrom(e.Args);

            // The product is looked up by product code in the 64-bit view of HKLM. A null result
            // means the product is not registered, which selects the plain three-page flow below.
            var pinfo = RegistryHelper.GetProductInfo(AppInfo.Instance.ProductCode,
                RegistryHive.LocalMachine, RegistryView.Registry64);
            // This checks the raw arguments, because CommandArgs declares no such option.
            if (e.Args.Contains("--set-uninstallpath"))
            {
                try
                {
                    // When the product is not registered, appLoc is null and Path.Combine throws.
                    // The empty catch absorbs that, so nothing is written.
                    var appLoc = pinfo?.InstallLocation;
                    var values = new Dictionary<string, object>()
                    {
                        ["UninstallPath"] = Path.Combine(appLoc, AppInfo.Instance.UninstallFileName),
                        ["UninstallString"] = Path.Combine(appLoc, AppInfo.Instance.UninstallFileName),
                    };
                    // Both values hold the same full path. The key name is the product name, a
                    // space and the version; for example, name P and version 1.0 give
                    // ...\Uninstall\P 1.0. Hive and view come from AppInfo, not from the fixed
                    // HKLM 64-bit view used for the lookup.
                    RegistryHelper.TrySetValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" +
                        AppInfo.Instance.ProductName + " " + AppInfo.Instance.ProductVersion, values,
                        AppInfo.Instance.RegistryHive, AppInfo.Instance.RegistryView);
                }
                catch { }
                // The run ends once the registry write has been tried, whether it succeeded or
                // not.
                this.Shutdown();
            }
            else
            {
                if (pinfo != null)
                {
                    DataServicesPlatform =  FileHelper.GetCurrentPlatform(Path.Combine(pinfo.InstallLocation, AppInfo.Instance.AppExeName + ".config"));
                    // Each known platform maps to its own prefix. Any other value falls back to
                    // the base prefix.
                    switch (DataServicesPlatform)
                    {
                        case DataServicesPlatform.EvritraIntermodal:
                            ProgIdPrefix = "TorlaVexZipLY";
                            break;
                        case DataServicesPlatform.IntermodalStandAlone:
                            ProgIdPrefix = "TorlaVexZipLYS";
                            break;
                        case DataServicesPlatform.FenvitorIntermodal:
                            ProgIdPrefix = "TorlaVexZip360LY";
                            break;
                        default:
                            ProgIdPrefix = "TorlaVexZip";
                            break;
                    }

                    // The full key path includes the HKEY_CURRENT_USER root, which
                    // Registry.GetValue requires.
                    var keyName="HKEY_CURRENT_USER\\Software\\TorlaVex\\" + ProgIdPrefix;
                    bool isVip = FileHelper.GetUserMessageIsVip(keyName);
                    // Prefixing an empty string turns a missing value into an empty string, so
                    // ToUpper never sees null. Both a and A match.
                    var uninstallTest = ""+ Registry.GetValue(keyName, "UninstallTest_240319",null);
                    if (!isVip && uninstallTest.ToUpper()=="A") 
                    {
                        // The first listed page is shown first. Only GetDiscountsPage carries the
                        // progress-page flag, so Uninstall switches to it while the actions run.
                        UninstallProgressVm.Instance.RegisterPage(
                            UninstallPageItem.Create<GetDiscountsPage>(top: false, isUninstallProgressPage: true),
                            UninstallPageItem.Create<UninstallConfirmationPage>(top: false, isUninstallProgressPage: false),
                            UninstallPageItem.Create<UninstallPage>(top: true, isUninstallProgressPage: false),
                            UninstallPageItem.Create<UninstallCompletedPage>(top: false, isUninstallProgressPage: false));
                    }
                    else
                    {
                        // No page in this flow carries the progress-page flag. During uninstall
                        // the current page therefore becomes null, and when progress finishes
                        // NextPageCore jumps to the last page, the completed page.
                        UninstallProgressVm.Instance.RegisterPage(
                            UninstallPageItem.Create<UninstallConfirmationPage>(top: false, isUninstallProgressPage: false),
                            UninstallPageItem.Create<UninstallPage>(top: true, isUninstallProgressPage: false),
                            UninstallPageItem.Create<UninstallCompletedPage>(top: false, isUninstallProgressPage: false));
                    }
                }
                else
                {
                    UninstallProgressVm.Instance.RegisterPage(
                        UninstallPageItem.Create<UninstallConfirmationPage>(top: false, isUninstallProgressPage: false),
                        UninstallPageItem.Create<UninstallPage>(top: true, isUninstallProgressPage: false),
                        UninstallPageItem.Create<UninstallCompletedPage>(top: false, isUninstallProgressPage: false));
                }

                // The actions run in this order on a worker thread, so processes are killed before
                // the program is removed.
                UninstallProgressVm.Instance.RegisterUninstallActions(UninstallActions.ProcessKiller.Kill,
                    UninstallActions.Uninstaller.Uninstall);
            }
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            base.OnExit(e);

            // This runs on every normal exit, including the shutdown in --set-uninstallpath mode.
            ExeHelper.TryDeleteCurrentExeDirectory();
        }
    }
}
