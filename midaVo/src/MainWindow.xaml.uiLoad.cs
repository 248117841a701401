/*
 * WPF value converters for the main window's bindings: they turn a menu level into an indent, top
 * margin, expander visibility or text brush, a grid row into its 1-based number, sizes into
 * slightly smaller sizes, month text into a spaced year-month label, and button or menu-item state
 * into brushes or images. Several return shared brushes held in static members of App, and the
 * client-menu foreground reads the two public static colour strings declared here, which can be
 * reassigned at run time. All are one-way: ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;


namespace midaVo
{
    #region 数字转换器(LevelToMarginConverter)
    public class LevelToMarginConverter : IValueConverter
    {
        /// <summary>
        /// Left indent per level: level 2 gives a Thickness of 30,0,0,0.
        /// </summary>
        private const double c_IndentSize = 15.0;
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; any other type makes the unboxing cast throw.
            return new Thickness((int)o * c_IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 级别转换器(LevelToVisibleConverterClientMenu)
    //这个命令用来将控件前面的二级展开图标是否显示
    public class LevelToVisibleConverterClientMenu : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // Level 0 hides the expander icon; every other level, negative included, shows it.
            if (((int)o) == 0)
            {
                return Visibility.Collapsed;
            }
            else
                return Visibility.Visible;
        }
        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 级别转换器(LevelToForegroundConverterClientMenu)
    public class LevelToForegroundConverterClientMenu : IValueConverter
    {
        /// <summary>
        /// Public and static, so assigning a new colour string changes the brush produced on the
        /// next conversion.
        /// </summary>
        public static String strColorMain = "#FFFFFF";        //字体颜色
        public static String strColorChild = "#7FFF00";       //字体颜色
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            if (((int)o) == 0)            //父级       
            {
                // The App brush colour is turned into text by Method.Method.colorRGBtoHx16 and
                // compared with strColorMain as a string; only an exact match returns that shared
                // App brush, otherwise the shared red brush or a new brush parsed from
                // strColorMain is returned.
                Color gg = App.scbTvMainMenuOriginalColor.Color;
                String colorMain = Method.Method.colorRGBtoHx16(gg.R, gg.G, gg.B);
                if (colorMain == strColorMain) //原色
                {

                    return App.scbTvMainMenuOriginalColor;
                }
                else if (strColorMain == "#FF0000")
                {
                    return App.redBordBrush;
                }
                else
                    return new SolidColorBrush((Color)ColorConverter.ConvertFromString(strColorMain));
            }
            else                          //子集   
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(strColorChild));
        }
        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 级别转换器(LevelToMarginConverterClientMenuBackGround)
    //这个命令用来将选中的选项突出
    public class LevelToMarginConverterClientMenuBackGround : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // The int becomes the top margin as is, e.g. 3 gives 0,3,0,0.
            return new Thickness(0, (int)o, 0, 0);
        }
        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 序列化Convertor

    /// <summary>
    /// RowIndexConverter返回流水号
    /// </summary>
    public class RowToIndexConv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bound to the row itself; GetIndex is zero-based, so the first row shows 1. A value
            // that is not a DataGridRow makes item null and the call throws.
            DataGridRow item = value as DataGridRow;
            return item.GetIndex() + 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 年月的格式Convertor
    /// <summary>
    /// DateFormatConvert月份格式转换
    /// </summary>
    public class DateFormatConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only text containing 月 is reformatted: 1日 is appended so it parses as the first day
            // of that month under the current culture, and the output is the year, 年, four spaces,
            // the month without a leading zero and 月. Anything else passes through unchanged.
            if (o.ToString().IndexOf("月") != -1)
            {
                DateTime dtTimeNew = System.Convert.ToDateTime(o.ToString() + "1日");
                return dtTimeNew.Year.ToString() + "年    " + dtTimeNew.Month.ToString() + "月";
            }
            else
                return o;
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region WrapPanel高度Convertor
    /// <summary>
    /// 加载界面里面WarpPanel增加滚动条后换行问题
    /// </summary>
    public class MaxHeightConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            int height = 0;
            // Doubles go through decimal rounding, where ties go to even, before 50 is subtracted:
            // 612.5 becomes 612 and then 562. Other values must already be integer text, NaN or
            // infinity text throws in decimal.Parse, and the result is always an int.
            if (o.GetType().Name == "Double")
            {
                string strHeight = Decimal.Round(decimal.Parse(o.ToString()), 0).ToString();
                height = int.Parse(strHeight);
            }
            else
            {
                height = int.Parse(o.ToString());
            }
            return height - 50;
        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 快捷按钮里面Item宽度Convertor
    /// <summary>
    /// 快捷按钮里面Item的宽度
    /// </summary>
    public class ItemWidthHeightConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parses the value's text as a double and subtracts 10, e.g. 120 becomes 110.0.
            return double.Parse(o.ToString()) - 10;
        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region TagBackGround
    /// <summary>
    /// 解决按钮背景在未获取焦点时候必须设置的问题
    /// </summary>
    public class TagBackgroundConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            Button btn = o as Button;
            // Any non-null Tag, whatever its value, switches to a fixed brush; without a Tag the
            // button's own Background is returned unchanged. A non-Button value makes btn null and
            // the Tag access throw.
            if (btn.Tag != null)
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8F8FF"));
            }
            else
                return btn.Background;
        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region TagForeGround
    /// <summary>
    /// 解决按钮背景在焦点上移时候必须设置的问题
    /// </summary>
    public class TagForegroundConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            Button btn = o as Button;
            // Same Tag rule as TagBackgroundConvert, but with a different fixed brush, and it
            // falls back to the button's own Foreground.
            if (btn.Tag != null)
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6495ED"));
            }
            else
                return btn.Foreground;
        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 流程表背景图片
    public class FlowTableBackGroundConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // Ignores the bound value, so every binding gets the same App brush instance.
            return App.scbFlowTableBackGround;
        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 设置强制统计开关的字样
    public class ContextMenu_MenuItemHeaderConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isSetDate = (bool)o;
            // false maps to App.disableForceColor and true to App.enableForceColor; a null or
            // non-bool value makes the cast throw.
            if (isSetDate == false)           //强制统计处于可用的状态
            {
                return App.disableForceColor;
            }
            else
            {
                return App.enableForceColor;
            }
        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region 设置SubMenuItem图片状态
    /// <summary>
    /// 设置SubMenuItem图片状态
    /// </summary>
    public class ContextMenu_MenuItemImageConvert : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            MenuItem item = o as MenuItem;
            // Items without an icon get null. Otherwise the icon must be an Image whose Source is
            // first replaced by a BitmapImage from the absolute form of its current URL, which
            // both helpers below rely on. An enabled item then gets a fresh full-colour copy and a
            // disabled one a greyscale copy, and the Image inside the item is changed along the
            // way.
            if (item.Icon == null)
            {
                return null;
            }
            else
            {
                Image img = item.Icon as Image;
                string url = img.Source.ToString();
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Method.Method.UrlRelativeToUrlAbsolute(url)));
                if (item.IsEnabled == false)
                {
                    return SetGrayscale(img);              //灰色
                }
                else
                {
                    return SetDefalut(img);                //正常
                }
            }

        }
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// 设置灰色图片
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.FormatConvertedBitmap SetGrayscale(Image img)
        {
            // Marks the Image disabled and wraps its Source in a FormatConvertedBitmap set to
            // Gray32Float; those properties are only taken between BeginInit and EndInit. The cast
            // needs Source to be a BitmapSource, which the BitmapImage assigned by the caller
            // satisfies.
            img.IsEnabled = false;
            System.Windows.Media.Imaging.FormatConvertedBitmap formatConvertedBitmap = new System.Windows.Media.Imaging.FormatConvertedBitmap();
            formatConvertedBitmap.BeginInit();
            formatConvertedBitmap.Source = (System.Windows.Media.Imaging.BitmapSource)img.Source;
            formatConvertedBitmap.DestinationFormat = System.Windows.Media.PixelFormats.Gray32Float;
            formatConvertedBitmap.EndInit();
            return formatConvertedBitmap;
        }
        /// <summary>
        /// 恢复原色
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.BitmapImage SetDefalut(Image img)
        {
            // Re-enables the Image and loads a new BitmapImage from the URI text of its current
            // Source, so an icon that was greyed shows its original colours again.
            img.IsEnabled = true;
            System.Windows.Media.Imaging.BitmapImage backgroundImage = new System.Windows.Media.Imaging.BitmapImage();
            backgroundImage.BeginInit();
            backgroundImage.UriSource = new Uri(img.Source.ToString());
            backgroundImage.EndInit();
            return backgroundImage;
        }
    }

    #endregion

}
