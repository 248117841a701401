/*
 * Message box shown as an overlay inside a Grid. The caller sets spParent, clnCount, rowCount and
 * msg before calling openMessageBox. Opening turns the parent panel black, makes it and the box
 * span clnCount columns and rowCount rows, shows both and fills in the text. Closing, whether
 * called directly or through the close text's mouse-up, collapses both again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.CustomControl
{
    /// <summary>
    /// CustomInputRltMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomInputRltMsgBox : StackPanel
    {
        /// <summary>
        /// 列数
        /// </summary>
        public int clnCount = 0;

        /// <summary>
        /// 行数
        /// </summary>
        public int rowCount = 0;

        /// <summary>
        /// 容器
        /// </summary>
        public StackPanel spParent = null;

        /// <summary>
        /// 消息内容
        /// </summary>
        public string msg = "";

        public CustomInputRltMsgBox()
        {
            this.InitializeComponent();
        }

        private void tbClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            closeMessageBox();
        }

        /// <summary>
        /// 打开消息框
        /// </summary>
        public void openMessageBox()
        {
            spParent.Background = System.Windows.Media.Brushes.Black;
            // The spans take clnCount and rowCount, so both must be set before opening; the spans
            // set here are not changed on close.
            spParent.SetValue(Grid.ColumnSpanProperty, clnCount);
            spParent.SetValue(Grid.RowSpanProperty, rowCount);

            spParent.Visibility = Visibility.Visible;
            this.SetValue(Grid.ColumnSpanProperty, clnCount);
            this.SetValue(Grid.RowSpanProperty, rowCount);
            this.Visibility = Visibility.Visible;
            tbMsg.Text = msg;
        }

        /// <summary>
        /// 关闭消息框
        /// </summary>
        public void closeMessageBox()
        {
            spParent.Visibility = Visibility.Collapsed;
            this.Visibility = Visibility.Collapsed;
        }

        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
        }


    }
}
