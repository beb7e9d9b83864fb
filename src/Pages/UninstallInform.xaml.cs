/*
 * Code-behind for an informational page; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallInform.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallInform : UserControl
    {
        public UninstallInform()
        {
            InitializeComponent();
        }
    }
}
