/*
 * Event handlers for the context-menu resource dictionary that give a hovered Border the highlight
 * border brush and put back the resting brush when the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Styles
{
    public partial class ContextMenu : ResourceDictionary
    {
        //鼠标在菜单上 按钮突出的效果
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            // The handler must be attached to a Border; any other sender makes bd null.
            Border bd = sender as Border;

            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4288FE"));
            bd.BorderThickness = new Thickness(1, 1, 1, 1);
        }

        //鼠标离开菜单 按钮突出效果消失
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            Border bd = sender as Border;

            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#B1B1B1"));
            bd.BorderThickness = new Thickness(1, 1, 1, 1);
        }
    }
}
