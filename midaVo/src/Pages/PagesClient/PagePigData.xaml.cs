/*
 * Fills the page, when it loads, with one fixed-size box for each pig in the current room. The
 * rows come from the per-room table held in App. Each box is a three-row grid: a rank badge or
 * position number on top, the pig picture in the middle, and the ear image with the ear tag at the
 * bottom. Row order in the table is treated as the ranking, so the first three rows get medal
 * images. Once all boxes are added, the page is passed to CtrlsOper.MaxWindowClient.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using midaVo.Method;

namespace midaVo.Pages.PagesClient
{
    /// <summary>
    /// PagePigData.xaml 的交互逻辑
    /// </summary>
    public partial class PagePigData : Page
    {
        public PagePigData()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 当前猪信息界面加载事件，根据猪信息数据集生成猪框对象，并插入到滚动容器中
        /// 每条猪信息数据生成对应猪框对象：猪位置序号TextBlock，猪图片，猪耳标TextBlock
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The dictionary indexer throws KeyNotFoundException when App.curRoomNumber has no
            // entry, so the room's table must be stored before this page loads; an empty table
            // adds no boxes.
            DataTable dtPigData = App.dicCurRoomNumberPigData[App.curRoomNumber];//获取当前猪栏猪信息数据集
                                                                                 //遍历猪信息数据集，生成猪框对象并插入到滚动容器中
            for (int i = 0; i < dtPigData.Rows.Count; i++)
            {
                //构造猪框对象
                Border bordPigData = new Border();
                //构造耳图片和猪耳标StackPanel对象
                StackPanel spEarAndEarCode = new StackPanel();
                //构造猪位置序号TextBlock对象
                TextBlock txtNum = new TextBlock();
                //构造排名图片对象，指示猪的排名
                Image imgBang = null;
                //构造猪耳标TextBlock对象
                TextBlock txtEarCode = new TextBlock();
                //设置猪框对象
                bordPigData.Width = 155;
                // The grid rows set below total 27 + 100 + 25 = 152 pixels, which fits inside this
                // 155-pixel box less its 1-pixel border on each side (153).
                bordPigData.Height = 155;
                //设置耳图片和耳号StackPanel对象
                spEarAndEarCode.Orientation = Orientation.Horizontal;
                spEarAndEarCode.HorizontalAlignment = HorizontalAlignment.Center;
                //设置猪框对象
                bordPigData.BorderThickness = new Thickness(1);
                bordPigData.BorderBrush = App.defaultBordBrush;
                bordPigData.Margin = new Thickness(10);
                //构造猪图片对象
                Image imgPig = new Image();
                //设置猪图片对象
                imgPig.Source = App.bmpPig;
                imgPig.Width = 50;
                imgPig.Height = 77;
                imgPig.HorizontalAlignment = HorizontalAlignment.Center;
                // TryFindResource returns null instead of throwing when "imgRender" is not found,
                // and the as-cast then leaves the image with no style.
                imgPig.Style = Application.Current.TryFindResource("imgRender") as Style;
                //构造耳朵图片对象
                Image imgEar = new Image();
                //设置耳朵图片对象
                imgEar.Source = App.bmpEar;
                imgEar.Width = 10;
                imgEar.Height = 13;
                imgEar.Margin = new Thickness(0, 0, 8, 8);
                imgEar.Style = Application.Current.TryFindResource("imgRender") as Style;
                //设置猪位置序号TextBlock对象
                txtNum.Text = (i + 1).ToString();
                txtNum.FontSize = 15;
                txtNum.Margin = new Thickness(10, 0, 0, 0);
                txtNum.Foreground = App.redBordBrush;
                //设置猪号TextBlock对象
                txtEarCode.Text = dtPigData.Rows[i]["earCode"].ToString();
                txtEarCode.Foreground = App.blueBordBrush;
                //设置网格布局
                Grid gridData = new Grid();
                gridData.ColumnDefinitions.Add(new ColumnDefinition());
                gridData.RowDefinitions.Add(new RowDefinition());
                gridData.RowDefinitions.Add(new RowDefinition());
                gridData.RowDefinitions.Add(new RowDefinition());
                //前三名序号显示为排名图片
                if (i < 3)
                {
                    //构造排名图片对象，指示猪的排名
                    imgBang = new Image();
                    //设置排名图片对象
                    imgBang.Width = 19;
                    imgBang.Height = 27;
                    imgBang.HorizontalAlignment = HorizontalAlignment.Left;
                    imgBang.Style = Application.Current.TryFindResource("imgRender") as Style;
                    // Indexes 0, 1 and 2 map to bmpTop1, bmpTop2 and bmpTop3; there is no final
                    // else because the enclosing i < 3 test allows only these three values.
                    if (i == 0)
                    {
                        imgBang.Source = App.bmpTop1;
                    }
                    else if (i == 1)
                    {
                        imgBang.Source = App.bmpTop2;
                    }
                    else if (i == 2)
                    {
                        imgBang.Source = App.bmpTop3;
                    }
                    gridData.Children.Add(imgBang);
                }
                else
                {
                    gridData.Children.Add(txtNum);
                }
                gridData.Children.Add(imgPig);
                gridData.Children.Add(spEarAndEarCode);
                // Row 0 is 27 pixels, matching the badge height, and row 1 is 100 pixels, leaving
                // room around the 77-pixel pig image.
                gridData.RowDefinitions[0].Height = new GridLength(27);
                gridData.RowDefinitions[1].Height = new GridLength(100);
                gridData.RowDefinitions[2].Height = new GridLength(25);
                //前三名序号显示为排名图片
                if (i < 3)
                {
                    // This repeats the earlier i < 3 test so that row 0 gets whichever element was
                    // added to the grid; for later rows imgBang stays null and txtNum is used.
                    Grid.SetColumn(imgBang, 0);
                    Grid.SetRow(imgBang, 0);
                }
                else
                {
                    Grid.SetColumn(txtNum, 0);
                    Grid.SetRow(txtNum, 0);
                }
                Grid.SetColumn(imgPig, 0);
                Grid.SetRow(imgPig, 1);
                Grid.SetColumn(spEarAndEarCode, 0);
                Grid.SetRow(spEarAndEarCode, 2);
                // In the horizontal panel, the ear image is added first, so it sits to the left of
                // the ear tag text.
                spEarAndEarCode.Children.Add(imgEar);
                spEarAndEarCode.Children.Add(txtEarCode);
                bordPigData.Child = gridData;
                // Boxes are appended to wpContent in table row order, which keeps the ranking
                // visible.
                wpContent.Children.Add(bordPigData);
            }
            CtrlsOper.MaxWindowClient(this);
        }
    }
}
