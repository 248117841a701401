/*
 * Lets the user pick a year and a month from two combo boxes: the current year and the 20 before
 * it, and months 1 to 12. The chosen pair is kept in _selectedMonth and mirrored to the
 * SelectedMonth dependency property. A combo selection rebuilds _selectedMonth as the first of
 * that month and writes SelectedMonth. That write goes through the change callback, which sets
 * both combos back from the date, and an outside write to SelectedMonth takes the same path.
 * StartDay and EndDay derive the month's first and last day from _selectedMonth.
 */
using DataModule;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SelectItem = DataModule.DataProperties.SelectListItem<string>;

namespace midaVo.CustomControl
{
    /// <summary>
    /// DateMonthPicker.xaml 的交互逻辑
    /// </summary>
    public partial class DateMonthPicker : UserControl
    {
        /// <summary>
        /// Until the constructor's last step sets it, this holds DateTime.MinValue, which the
        /// selection handlers use to ignore events raised while the combos are being filled.
        /// </summary>
        private DateTime _selectedMonth;//只用到年和月,初始值是今天，可对这个赋初始值

        public DateMonthPicker()
        {
            InitializeComponent();
            int currentYear = DateTime.Now.Year;
            int currentMonth = DateTime.Now.Month;

            List<object> lstYear = new List<object>();
            //生成从本年到20年前的年列表
            for (int i = currentYear - 20; i <= currentYear; i++)
            {
                // If the current year is Y, the list runs from Y-20 up to Y, 21 entries in
                // ascending order; each item holds the year as a plain decimal string so that
                // Year.ToString() later matches it.
                lstYear.Add(new SelectItem(i.ToString()));
            }
            
            this.cbYear.ItemsSource = lstYear;
            // Month items are "1" to "12" without leading zeros, the same form Month.ToString()
            // produces.
            this.cbMonth.ItemsSource = new List<object>() {
                new SelectItem("1"), new SelectItem("2"), new SelectItem("3"),
                new SelectItem("4"), new SelectItem("5"), new SelectItem("6"),
                new SelectItem("7"), new SelectItem("8"), new SelectItem("9"),
                new SelectItem("10"), new SelectItem("11"), new SelectItem("12")
            };
            _selectedMonth = DateTime.Now;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Pushes the stored month into the combos once the control is loaded; if SelectedMonth
            // was never written, this is the date taken in the constructor.
            this.cbYear.SelectedValue = _selectedMonth.Year.ToString();
            this.cbMonth.SelectedValue = _selectedMonth.Month.ToString();
        }

        /// <summary>
        /// 属性SelectedMonth被赋值时调用/选择的年份和月份
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void SelectedMonthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as DateMonthPicker).ChangeSelect(e.NewValue);
        }

        /// <summary>
        /// 改变年月选择框的值
        /// </summary>
        /// <param name="value">新的SelectedMonth值</param>
        private void ChangeSelect(object value)
        {
            // Setting a combo to the value it already shows does not raise SelectionChanged, which
            // ends the round trip that starts in a selection handler.
            _selectedMonth = (DateTime)value;
            this.cbYear.SelectedValue = _selectedMonth.Year.ToString();
            this.cbMonth.SelectedValue = _selectedMonth.Month.ToString();
        }

        /// <summary>
        /// 为其他页面设置初始值提供接口
        /// </summary>
        public DateTime SelectedMonth
        {
            get { return (DateTime)GetValue(selectedTimeProperty); }
            set { SetValue(selectedTimeProperty, value); }
        }
        /// <summary>
        /// The default DateTime.Now is taken once, when the type is first initialised, and the
        /// change callback does not run for a default value, so the constructor seeds
        /// _selectedMonth itself.
        /// </summary>
        public static DependencyProperty selectedTimeProperty =
                    DependencyProperty.Register("SelectedMonth", typeof(DateTime), typeof(DateMonthPicker),
                    new PropertyMetadata(DateTime.Now, new PropertyChangedCallback(SelectedMonthChanged)));

        /// <summary>
        /// 开始这个月的第一天
        /// </summary>
        public DateTime StartDay
        {
            get
            {
                // Steps back Day-1 days and drops the time: the 15th at 14:30 becomes the 1st at
                // midnight.
                return _selectedMonth.AddDays(1 - _selectedMonth.Day).Date;
            }
        }

        /// <summary>
        /// 开始这个月的最后一天
        /// </summary>
        public DateTime EndDay
        {
            get
            {
                // From the first of the month, one month forward and then one day back gives the
                // last day, e.g. 1 Feb to 1 Mar to 28 or 29 Feb, so month lengths and leap years
                // come from DateTime.
                DateTime endDay = StartDay;
                endDay = endDay.AddMonths(1);
                return endDay.AddDays(-1);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }



        private void cbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Events arriving before construction finishes (MinValue) or with nothing selected are
            // ignored; day 1 is used so a new year never yields an invalid date such as 29 Feb in
            // a non-leap year.
            if (_selectedMonth != DateTime.MinValue && comboBox.SelectedValue != null)
            {
                _selectedMonth = new DateTime(Convert.ToInt32(comboBox.SelectedValue), _selectedMonth.Month, 1);
                // Writing the property raises SelectedMonthChanged, which re-applies the same
                // values to both combos.
                this.SelectedMonth = _selectedMonth;
            }
        }

        private void cbMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (_selectedMonth != DateTime.MinValue && comboBox.SelectedValue != null)
            {
                // Keeps the current year and replaces the month, again on day 1, so a month change
                // from the 31st cannot produce an invalid date.
                _selectedMonth = new DateTime(_selectedMonth.Year, Convert.ToInt32(comboBox.SelectedValue), 1);
                this.SelectedMonth = _selectedMonth;
            }
        }

    }
}
