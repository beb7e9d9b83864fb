/*
 * Ends running copies of the installed program before removal. Each top-level .exe in the install
 * folder gives a process name to search for. Only processes whose main module path is that exact
 * file are killed, so programs with the same name elsewhere keep running.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Uninstall.Configs;
using Uninstall.Models;
using Uninstall.ViewModels;

namespace Uninstall.UninstallActions
{
    public static class ProcessKiller
    {
        public static void Kill(UninstallContext context)
        {
            if (context?.ProductInfo == null)
            {
                return;
            }
            var exeFiles = Directory.GetFiles(context.ProductInfo.InstallLocation, "*.exe");
            if (exeFiles.Length == 0)
            {
                return;
            }
            foreach (var exeFile in exeFiles)
            {
                var processName = Path.GetFileNameWithoutExtension(exeFile);
                // The uninstaller's own executable is skipped, so it does not kill itself when it
                // runs from the install folder.
                if (string.Equals(processName, AppInfo.Instance.UninstallFileNameWithoutExtension, System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                foreach (var process in Process.GetProcessesByName(processName))
                {
                    // A process that can't be read or has already exited is passed over, so the
                    // rest are still killed.
                    try
                    {
                        if (string.Equals(process.MainModule.FileName, exeFile, System.StringComparison.OrdinalIgnoreCase))
                        {
                            process.Kill();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Process.Kill returns without waiting for the process to end, so this one-second
            // pause gives killed processes time to exit and release their files.
            Thread.Sleep(1000);
        }
    }
}
