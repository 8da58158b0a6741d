// Stand-in for Telerik's WPF tree view (Telerik.Windows.Controls): the library can't be had here.
// The tree is WPF's TreeView, whose items are RadTreeViewItems.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;
    }

    public class RadTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;
    }

    public class HierarchicalDataTemplate : System.Windows.HierarchicalDataTemplate
    {
    }
}
