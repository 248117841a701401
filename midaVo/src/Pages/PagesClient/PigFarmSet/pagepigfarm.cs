/*
 * Gives the page's data grid a right-click menu with Edit and Disable items, and only when two
 * App-level checks pass as the page loads. The menu's mouse-move handler changes the icons and
 * text colours depending on whether the pointer is inside the menu's bounds. Each time the menu
 * loads, its items are hidden or shown based on the grid's selection and where the pointer is. The
 * menu's Tag holds the grid, so the handlers can reach it without fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DataModule;
using System.Windows.Interop;
using System.Data.SqlClient;
using System.Management;
using System.Timers;
using Microsoft.Win32;


namespace midaVo.Pages.PagesClient.PigFarmSet
{
    /// <summary>
    /// PagePigFarm.xaml 的交互逻辑
    /// </summary>
    public partial class PagePigFarm : Page
    {
        public PagePigFarm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The menu is attached only when both App.addSourceToDic and App.contextMenuPower return
        /// true; otherwise the grid keeps no context menu at all.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                { LoadContextMenu(dgFind); }
            }



        }


        #region 列表右键菜单
        /// <summary>
        /// Item order is a rule other handlers depend on: cm_MouseMove reads Items[0] as Edit and
        /// Items[1] as Disable, so inserting or reordering items would restyle the wrong ones.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // cm_Loaded reads the grid back from this Tag.
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem miEdit = new MenuItem()
            {
                Header = "编辑",
                FontSize = 15,
                Icon = new System.Windows.Controls.Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) }
            };
            cm.Items.Add(miEdit);
            MenuItem miDel = new MenuItem()
            {
                Header = "禁用",
                FontSize = 15,
                Icon = new System.Windows.Controls.Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) }
            };
            cm.Items.Add(miDel);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Outside the menu's Width/Height, both icons collapse and use the out-of-menu colour;
        /// strictly inside, icons show with per-command colours. A point exactly on an edge, such
        /// as X == 0, matches neither branch and keeps the previous look.
        /// </summary>
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);

            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem miEdit = cm.Items[0] as MenuItem;
                System.Windows.Controls.Image imgEdit = miEdit.Icon as System.Windows.Controls.Image;
                imgEdit.Visibility = Visibility.Collapsed;
                miEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem miDel = cm.Items[1] as MenuItem;
                System.Windows.Controls.Image imgDel = miDel.Icon as System.Windows.Controls.Image;
                imgDel.Visibility = Visibility.Collapsed;
                miDel.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);



            }
            else if (point.X < cm.Width && point.X > 0 && (point.Y < cm.Height) && (point.Y > 0))
            {

                MenuItem miEdit = cm.Items[0] as MenuItem;
                System.Windows.Controls.Image imgEdit = miEdit.Icon as System.Windows.Controls.Image;
                imgEdit.Visibility = Visibility.Visible;
                miEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem miDel = cm.Items[1] as MenuItem;
                System.Windows.Controls.Image imgDel = miDel.Icon as System.Windows.Controls.Image;
                imgDel.Visibility = Visibility.Visible;
                miDel.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            // Every item gets the same visibility, so the menu shows either both commands or none.
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                System.Windows.Controls.MenuItem mi = dataGrid.ContextMenu.Items[i] as System.Windows.Controls.MenuItem;
                // Position is taken relative to the grid, not the menu; a right-click at Y = 20
                // hides all items even with a row selected, since 20 <= 27.
                Point point = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || point.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }


        #endregion
    }
}
