/*
 * Text box that keeps only text ulong.TryParse accepts, clearing it otherwise, and then raises
 * KeyInputEvent for every text change.
 */
using System.Windows;
using System.Windows.Controls;

namespace midaVo.CustomControl
{
    /// <summary>
    /// CustomTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomTextBox : TextBox
    {
        /// <summary>
        /// 定义处理定事件的参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void KeyInputEventHandler(object sender, TextChangedEventArgs e);

        #region
        /// <summary>
        /// 定义按位数的事件
        /// </summary>
        public event KeyInputEventHandler KeyInputEvent=null;
        #endregion

        public CustomTextBox()
        {
            this.InitializeComponent();
        }
        
       //用户输入时判断合法性
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ulong i;
            // Letters, a minus sign or a value above ulong.MaxValue fail the parse, so "12a" is
            // cleared; an empty box also fails and is set to empty again.
            if (!ulong.TryParse(this.Text, out i))
            {
                this.Text = "";
            }
                

            if (KeyInputEvent != null)
            {
                KeyInputEvent(sender, e);
            }
      }
    }
}
