/*
 * Code-behind for the main uninstall page; the constructor just loads the XAML markup, so nothing
 * else happens here.
 */
using System.Windows;
using System.Windows.Controls;

using Uninstall.Utils;
using Uninstall.ViewModels;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallPage.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallPage : UserControl
    {
        public UninstallPage()
        {
            InitializeComponent();
        }


    }
}
