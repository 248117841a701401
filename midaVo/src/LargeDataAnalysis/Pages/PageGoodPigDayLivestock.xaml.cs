/*
 * Code-behind for a WPF page whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace midaVo.LargeDataAnalysis.Pages
{
    public partial class PageGoodPigDayLivestock : Page
    {
        public PageGoodPigDayLivestock()
        {
            InitializeComponent();
        }
    }
}
