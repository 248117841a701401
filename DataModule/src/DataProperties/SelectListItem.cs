/*
 * Wraps one value of any type for a list control; its displayed text is the value passed through
 * Convert.ToString.
 */
using System;

namespace DataModule.DataProperties
{
    /// <summary>
    /// 下拉框的一项：显示为它的值，按 Value 取值
    /// </summary>
    [Serializable]
    public class SelectListItem<T>
    {
        public SelectListItem(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }
}
