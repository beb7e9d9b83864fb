/*
 * Code-behind for the completion page; the constructor only loads the XAML markup and adds no
 * logic of its own.
 */
using Uninstall.ViewModels;

using System.Windows.Controls;



namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallCompletedPage.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallCompletedPage : UserControl
    {
        public UninstallCompletedPage()
        {
            InitializeComponent();
    
        }
    }
}
