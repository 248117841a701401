/*
 * Date picker whose calendar shows no day after the date it was created on. It puts its own
 * watermark text in the inner text box and watches that box for typed input. When the trimmed text
 * is eight characters, dashes are inserted after the fourth and sixth characters, and the text is
 * replaced only if the result parses as a date. Every text change is then passed on through
 * KeyInputEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;


namespace midaVo.CustomControl
{
    /// <summary>
    /// CustomDatePicker.xaml 的交互逻辑
    /// </summary>
    public partial class CustomDatePicker : DatePicker
    {
        public CustomDatePicker()
        {
            this.InitializeComponent();
            // DisplayDateEnd is set once, in the constructor, to that day at midnight.
            this.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        /// <summary>
        /// 事件委托，定义如何传递用户输入时间
        /// </summary>
        public delegate void KeyInputEventHandler(object sender, TextChangedEventArgs e);

        #region
        /// <summary>
        /// 定义按键事件
        /// </summary>
        public event KeyInputEventHandler KeyInputEvent = null;
        #endregion

        private void DatePicker_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The handler is removed and then added on each size change, so repeated SizeChanged
            // events leave a single subscription.
            List<DatePickerTextBox> lstDTB = new midaVo.Method.CtrlsOper().GetChildObjects<DatePickerTextBox>(this, typeof(DatePickerTextBox));
            lstDTB[0].TextChanged -= new TextChangedEventHandler(dpBox_TextChanged);
            lstDTB[0].TextChanged += new TextChangedEventHandler(dpBox_TextChanged);

            DatePicker dp = sender as DatePicker;
            if (dp == null) return;
            DatePickerTextBox dpBox = GetChildOfType<DatePickerTextBox>(dp);
            if (dpBox == null) return;
            // PART_Watermark is the template part that holds the empty-box hint, and its content
            // is replaced with the control's own text.
            ContentControl cc = dpBox.Template.FindName("PART_Watermark", dpBox) as ContentControl;
            if (cc == null) return;
            cc.Content = "选择日期";
        }

        //用户输入时判断合法性
        private void dpBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbTemp = e.OriginalSource as TextBox;
            if (tbTemp.Text.Trim().Length == 8)
            {
                DateTime dt;
                string strTime = tbTemp.Text.Trim();
                // The second insert counts the first dash, so index 7 falls after the original
                // sixth character. For example, 12345678 becomes 1234-56-78, which fails to parse,
                // so the typed text stays.
                strTime = strTime.Insert(4, "-");
                strTime = strTime.Insert(7, "-");
                // Setting Text raises TextChanged again. The text is then ten characters long, so
                // it is not reformatted a second time.
                if (DateTime.TryParse(strTime, out dt))
                {
                    (sender as DatePickerTextBox).Text = strTime;
                }
            }

            if (KeyInputEvent != null)
            {
                KeyInputEvent(sender, e);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T, or
        /// null.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj)
      where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }    
    
    }
}
