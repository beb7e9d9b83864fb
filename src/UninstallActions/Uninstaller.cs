/*
 * Removes the product through Windows Installer. It runs msiexec with the product code from the
 * language resources and waits for msiexec to finish.
 */
using Uninstall.Configs;
using Uninstall.ViewModels;
using Uninstall.Utils;
using Uninstall.Models;

namespace Uninstall.UninstallActions
{
    public class Uninstaller
    {
        public static void Uninstall(UninstallContext context)
        {
            ProcessHelper.TryExecute("msiexec.exe", $"/x \"{AppInfo.Instance.ProductCode}\" /passive /quiet", null, true);
       
        }

      
    }
}
