/*
 * Sets up an empty, editable grid when the window loads and lets Escape end the whole process; the
 * submit handler does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using DataModule.Method;
using DataModule.Model.Client.PigFarmSet;

namespace midaVo
{
    /// <summary>
    /// TestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TestWindow : Window
    {
        public DataTable dtSourceNew;
        
        public TestWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            M_t_yard mModel = new M_t_yard();
            DataTable dt = DataModule.Method.Method.GetTableFromModel(mModel);

            // Clone copies only the column layout of the model's table, not its rows, so the grid
            // starts empty; Test is added as a string column and times as a DateTime column.
            dtSourceNew = dt.Clone();
            dtSourceNew.Columns.Add("Test");
            dtSourceNew.Columns.Add("times", typeof(DateTime));

            dg.ItemsSource = dtSourceNew.DefaultView;

        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Environment.Exit ends the whole process at once rather than closing only
                    // this window.
                    Environment.Exit(0);
                    break;
                default:
                    break;
            }
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
