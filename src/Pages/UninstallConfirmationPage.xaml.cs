/*
 * Code-behind for the confirmation page. At construction it decides whether the user counts as
 * role B and shows the picker button only in that case.
 */
using System.Windows;
using System.Windows.Controls;

using Uninstall.Configs;
using Uninstall.ViewModels;
using Uninstall.Utils;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallConfirmationPage.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallConfirmationPage : UserControl
    {
        public UninstallConfirmationPage()
        {
            InitializeComponent();
            // VIP status is read from the encrypted user_info value under this app's per-user
            // registry key; any read or decrypt failure counts as not VIP.
            var isVip = FileHelper.GetUserMessageIsVip($"HKEY_CURRENT_USER\\Software\\TorlaVex\\{App.ProgIdPrefix}");
            if (FileHelper.IsRoleB() && !isVip)
            {
                UninstallProgressVm.Instance.IsRoleB = true;
            }
            else
            {
                UninstallProgressVm.Instance.IsRoleB = false;
            }
            // The flag is stored on the shared progress view model, so other pages can read it.
            this.pickerBtn.Visibility = (UninstallProgressVm.Instance.IsRoleB) ? Visibility.Visible : Visibility.Collapsed;
        }




    }
}
