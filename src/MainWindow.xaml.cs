/*
 * Hosts the uninstaller window and refuses to close it while the uninstall actions are running.
 */
using System.Windows;
using Uninstall.ViewModels;

namespace Uninstall
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }

        private void Window_Closing(object sender, 
            System.ComponentModel.CancelEventArgs e)
        {
            // Closing is blocked only in the Uninstalling state. Before and after that, the window
            // closes normally.
            if (UninstallProgressVm.Instance.State == UninstallState.Uninstalling)
            {
                e.Cancel = true;
                return;
            }
        }
    }
}
