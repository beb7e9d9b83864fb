/*
 * Pairs a page control with two flags. Create builds the page at once through its parameterless
 * constructor, so the page's InitializeComponent runs as soon as the item is made.
 */
using System.Windows.Controls;

namespace Uninstall.ViewModels
{
    public class UninstallPageItem
    {
        public static UninstallPageItem Create<T>(bool isUninstallProgressPage = false, bool top = false) where T : Control, new() => new UninstallPageItem { Page = new T(), IsUninstallProgressPage = isUninstallProgressPage, Top = top };

        public Control Page { get; private set; }

        public bool IsUninstallProgressPage { get; private set; }

        public bool Top { get; private set; }
    }
}
