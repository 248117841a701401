/*
 * TreeView extensions that set IsSelected or IsExpanded on the container holding a given data
 * item, as found by FindContainer. If no container exists, for example under a collapsed parent
 * whose children were never generated, the call does nothing.
 */
using System.Windows.Controls;

namespace midaVo.Method
{
    /// <summary>
    /// 按数据项选中或展开 TreeView 中的节点
    /// </summary>
    public static class TreeViewExtensions
    {
        public static void SelectObject(this TreeView treeView, object item, bool isSelected = true)
        {
            TreeViewItem container = FindContainer(treeView, item);
            if (container != null)
            {
                container.IsSelected = isSelected;
            }
        }

        public static void ExpandObject(this TreeView treeView, object item, bool isExpanded = true)
        {
            TreeViewItem container = FindContainer(treeView, item);
            if (container != null)
            {
                container.IsExpanded = isExpanded;
            }
        }

        private static TreeViewItem FindContainer(ItemsControl parent, object item)
        {
            if (parent == null || item == null)
            {
                return null;
            }
            // Checks this level's direct items first.
            var container = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (container != null)
            {
                return container;
            }
            // Otherwise searches each child's container depth-first. A child with no generated
            // container becomes a null parent, returns null at once, and is skipped.
            foreach (object child in parent.Items)
            {
                container = FindContainer(parent.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl, item);
                if (container != null)
                {
                    return container;
                }
            }
            return null;
        }
    }
}
