/*
 * A dialog for inserting or editing one pig farm record. On load it fills the province list from
 * App.dt_S_Province and, in edit mode, copies the location texts from the farm in btnSave.Tag. It
 * then requests the organization structure from the server. Choosing a province fills the city
 * list, and choosing a city fills the district list. Each list starts with a blank row that means
 * no choice. Choosing a tree node stores its organization id in cmbOrgId.Tag. Saving builds a
 * single row from the form and sends it over App.tcpClient.
 */
using System;
using System.Data;
using DataModule;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using midaVo.Method;
using DataModule.Model;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogPigFarm.xaml 的交互逻辑
    /// </summary>
    public partial class DialogPigFarm : Window
    {
        public List<M_sys_organization> lstOrganization;
        /// <summary>
        /// Decides InsertData or EditData, and whether id, creator and createTime are new or kept.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.Insert;

        //是否取消选中的状态
        private bool blnCancel = false;

        public DialogPigFarm()
        {
            InitializeComponent();
        }

        //第一次调出窗体
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);

            //绑定省份控件
            cmbProvince.ItemsSource = App.dt_S_Province.DefaultView;
            cmbProvince.DisplayMemberPath = "ProvinceName";
            cmbProvince.SelectedValuePath = "ProvinceID";
            // Index 0 fires cmbProvince_SelectionChanged, which treats it as no province and
            // leaves city and district empty.
            cmbProvince.SelectedIndex = 0;

            //绑定市区县控件
            if (OperMode == DataOperMode.Edit)
            {
                // In edit mode btnSave.Tag must hold the M_sys_pigFarm being edited. The city and
                // district lists are only filled by the selection handlers, so the texts are set
                // in province, city, district order.
                cmbProvince.Text = (btnSave.Tag as M_sys_pigFarm).province;
                cmbCity.Text = (btnSave.Tag as M_sys_pigFarm).city;
                cmbCountry.Text = (btnSave.Tag as M_sys_pigFarm).country;
            }

            //获取组织架构
            ClassMsg objMsg = new ClassMsg()
            {
                cmd = msgCommand.SelectData,
                mtype = msgType.SendRequest,
                msgRltDisplay = false,
                source = this.Tag.ToString(),
                target = "jnDataServer.Control.C_sys_organization",
            };
            objMsg.aryList.Add("organization");
            Byte[] arrMsg = DataModule.Method.Method.GetBinaryFormatData(objMsg);
            try
            {
                App.tcpClient.Send(arrMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 控件事件
        private void cmbOrgId_DropDownClosed(object sender, EventArgs e)
        {
            //如果点击了树节点，则获取树节点的值
            if (tv.SelectedItem == null || blnCancel || txtFarmName.Text.Trim() == "")
            {
                // Clears the organization when nothing is selected or the farm name is blank, and
                // resets blnCancel.
                cmbOrgId.Tag = null;
                cmbOrgId.Text = "";
                blnCancel = false;
                return;
            }
            TreeViewItem tvi = tv.SelectedItem as TreeViewItem;
            StackPanel item = tvi.Header as StackPanel;
            List<TextBlock> objs = new CtrlsOper().GetChildObjects<TextBlock>(item, typeof(TextBlock));
            if (objs.Count > 0)
            {
                // The first TextBlock in the node header is shown as the organization name.
                cmbOrgId.Text = objs[0].Text;
            }
        }

        private void tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            if (tv.SelectedItem == null)
            {
                return;
            }

            //获取当前点击的对象
            TreeViewItem tvi = tv.SelectedItem as TreeViewItem;
            M_sys_organization objHead = tvi.Tag as M_sys_organization;
            // The node's Tag is expected to be its organization object; only its id is saved.
            cmbOrgId.Tag = objHead.id;
        }

        //初始化城市Combobox
        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cmbProvince.SelectedIndex;
            // The first province entry counts as no choice, so both lower lists are emptied.
            if (index == 0)
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
                return;
            }
            // The row is found by its index in the underlying table, which assumes the view has
            // the same order as the table rows.
            string stateId = (cmbProvince.ItemsSource as DataView).Table.Rows[index]["ProvinceID"].ToString();
            // Copies into a new table with the same schema only the cities whose ProvinceID
            // matches.
            DataRow[] cities = App.dt_S_City.Select("ProvinceID='" + stateId + "'");
            DataTable tbCities = App.dt_S_City.Clone();
            for (int i = 0; i < cities.Length; i++)
            {
                tbCities.ImportRow(cities[i]);
            }
            DataRow row = tbCities.NewRow();
            // A blank row is put first, so index 0 of the city list means no city. A province with
            // 3 cities gives 4 entries.
            tbCities.Rows.InsertAt(row, 0);
            cmbCity.ItemsSource = tbCities.DefaultView; ;
            cmbCity.DisplayMemberPath = "CityName";
            cmbCity.SelectedIndex = 0;
        }

        //初始化城区Combobox
        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cmbCity.SelectedIndex;
            //初始化时避免运行
            if (index == -1)
            {
                // The index is -1 while the list has no selection, for example right after its
                // ItemsSource is replaced.
                return;
            }
            else if (index == 0)
            {
                // The blank first row means no city, so the districts are cleared.
                cmbCountry.ItemsSource = null;
                return;
            }

            // The blank row was inserted at table position 0, so table index and list index still
            // match here.
            string cityId = (cmbCity.ItemsSource as DataView).Table.Rows[index]["CityID"].ToString();
            DataRow[] districts = App.dt_S_District.Select("CityID='" + cityId + "'");
            DataTable tbDistricts = App.dt_S_District.Clone();
            for (int i = 0; i < districts.Length; i++)
            {
                tbDistricts.ImportRow(districts[i]);
            }
            // As with cities, a blank first entry stands for no district.
            DataRow row = tbDistricts.NewRow();
            tbDistricts.Rows.InsertAt(row, 0);
            cmbCountry.ItemsSource = tbDistricts.DefaultView;
            cmbCountry.DisplayMemberPath = "DistrictName";
            cmbCountry.SelectedIndex = 0;
        }
        #endregion

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the farm name is required; the other fields are sent as typed.
            if (txtFarmName.Text.Trim() == "")
            {
                MessageBox.Show("猪场名称不能为空！");
                return;
            }
            ClassMsg objMsg = new ClassMsg()
            {
                cmd = this.OperMode == DataOperMode.Insert ? msgCommand.InsertData : msgCommand.EditData,
                mtype = msgType.SendRequest,
                source = this.Tag.ToString(),
                target = "jnDataServer.Control.C_sys_pigFarm"
            };

            #region 构造传送model
            M_sys_pigFarm objModel = new M_sys_pigFarm();
            if (btnSave.Tag != null)
            {
                // In edit mode the stored farm supplies the id, creator and createTime kept below.
                objModel = (M_sys_pigFarm)btnSave.Tag;
            }

            // Unlike organizations, the full model schema is sent with no columns removed.
            DataTable dt = new Method.Method().GetTableFromModel(new M_sys_pigFarm()).Clone();
            DataRow dr = dt.NewRow();
            dr["id"] = this.OperMode == DataOperMode.Insert ? Guid.NewGuid().ToString() : objModel.id;
            dr["farmName"] = txtFarmName.Text.Trim();
            dr["shortName"] = txtShortName.Text.Trim();
            dr["header"] = txtHeader.Text.Trim();
            dr["phone"] = txtPhone.Text.Trim();
            dr["farmScale"] = txtFarmScale.Text.Trim();
            // Province, city and district are saved as their display text, not as ids.
            dr["province"] = cmbProvince.Text.Trim();
            dr["city"] = cmbCity.Text.Trim();
            dr["country"] = cmbCountry.Text.Trim();
            dr["address"] = txtAddress.Text.Trim();
            // An empty orgId means no organization was chosen, or the drop-down cleared it.
            dr["orgId"] = cmbOrgId.Tag == null ? "" : cmbOrgId.Tag.ToString();
            dr["mark"] = chkMark.IsChecked;
            // The first row of App.UserInfo is taken as the current account.
            dr["creator"] = this.OperMode == DataOperMode.Insert ? App.UserInfo.Rows[0]["account"].ToString() : objModel.creator;
            dr["createTime"] = this.OperMode == DataOperMode.Insert ? "" : objModel.createTime;
            dr["updateBy"] = this.OperMode == DataOperMode.Insert ? "" : App.UserInfo.Rows[0]["account"].ToString();
            dr["updateTime"] = "";
            dt.Rows.Add(dr);
            #endregion

            objMsg.aryList.Add(dt);
            byte[] arrMsg = DataModule.Method.Method.GetBinaryFormatData(objMsg);
            try
            {
                App.tcpClient.Send(arrMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            // Cleared only after a successful send; on failure the return above keeps the dialog
            // open with its data.
            btnSave.Tag = null;
            this.Close();
        }
    }
}
