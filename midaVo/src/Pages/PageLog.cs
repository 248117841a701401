/*
 * Registers the page with App.addSourceToDic when it loads and does nothing else; it sends no
 * requests and handles no replies.
 */
using System.Windows;
using System.Windows.Controls;
using DataModule;
using DataModule.Model;
using DataModule.Method;

namespace midaVo.Pages
{
    public partial class PageLog : Page
    {
        public PageLog()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加资源字典.对于Application级的消息返回,必须有本函数.否则非当前窗口的过滤器Find无法返回Find
            App.addSourceToDic(this,false);
        }
    }
}
