/*
 * Code-behind for a page whose constructor only loads its XAML markup and adds no logic.
 */
using System.Windows.Controls;

namespace Uninstall.Pages
{
    /// <summary>
    /// GetDiscountsPage.xaml 的交互逻辑
    /// </summary>
    public partial class GetDiscountsPage : UserControl
    {
        public GetDiscountsPage()
        {
            InitializeComponent();

        }
    }
}
