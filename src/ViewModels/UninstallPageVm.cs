/*
 * Base view model for the uninstaller pages. Its commands forward to the shared
 * UninstallProgressVm to change pages, start the uninstall, or quit. The handlers are virtual so
 * page view models can replace them.
 */
using LantanexUI;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Uninstall.Pages;
using Uninstall.Utils;

namespace Uninstall.ViewModels
{
    public class UninstallPageVm : UIVm
    {
        public ICommand UninstallCommand => EnsureCommand(this.Uninstall);
        public ICommand NextCommand => EnsureCommand(Next);
        public ICommand PreviousCommand => EnsureCommand(Previous);
        public ICommand DonotUninstallCommand => EnsureCommand(DonotUninstall);
        public ICommand CompleteCommand => EnsureCommand(Complete);
        

        public virtual void Uninstall()
        {
            // When the collect setting returns b, the survey dialog has to be confirmed first. Any
            // other value starts the uninstall at once.
            if ("b".Equals(FileHelper.UninstallMsgCollect()))
            {
                // This call is not awaited. Uninstall returns immediately, and the uninstall
                // starts later, and only if the dialog closes with true.
                ShowConfigMsgToastAsync();
            }
            else
            {
                UninstallProgressVm.Instance.Uninstall();
            }
        }
        private async Task<bool> ShowConfigMsgToastAsync()
        {
            // The dialog opens in the host registered under the MainWindow name, backed by
            // UninstallInfomatVM. The empty initializer leaves that view model as constructed.
            var result = await HandyControl.Tools.Extension.DialogExtension.GetResultAsync<bool>(
                HandyControl.Tools.Extension.DialogExtension.Initialize<UninstallInfomatVM>(
                    Dialog.Show<UninstallInform>(nameof(MainWindow)),
                    v =>
                    {
                    }));
            if (result == true)
            {
                UninstallProgressVm.Instance.Uninstall();
            }
            return result;
        }
        public virtual void Next()
        {
            UninstallProgressVm.Instance.NextPage();
        }

        public virtual void Previous()
        {
            UninstallProgressVm.Instance.PreviousPage();
        }

        /// <summary>
        /// Declining and finishing both shut the application down.
        /// </summary>
        public virtual void DonotUninstall()
        {
            UninstallProgressVm.Instance.Exit();
        }

        public virtual void Complete()
        {
            UninstallProgressVm.Instance.Exit();
        }
    }
}
