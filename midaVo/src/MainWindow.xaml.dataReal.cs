/*
 * Plain data carriers for the window code: a callback bundle of target object, reflected method
 * and arguments, a comparer that treats DataRows as equal by one string column, two immunisation
 * record shapes whose fields start as empty strings, and a serialisable set of interface settings.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace midaVo
{
    #region 使用了结构的变量 and 用于数据传递
    /// <summary>
    /// 回调方法的参数。
    /// </summary>
    public class CallBackClass
    {
        public Object classObj;                //回调方法的类型
        public System.Reflection.MethodInfo methodObj;     //回调方法的名称
        public Object[] parameterObj;          //回调方法的参数
    }

    /// <summary>
    /// 按指定字段比较DataRow
    /// </summary>
    public class DataRowComparer : IEqualityComparer<DataRow>
    {
        private string _EqualsField;

        public DataRowComparer(string EqualsField)
        {
            _EqualsField = EqualsField;
        }

        /// <summary>
        /// Reads the configured column as string from both rows and compares the text ordinally;
        /// two null or DBNull values count as equal, and a column that is not string-typed makes
        /// Field&lt;string&gt; throw.
        /// </summary>
        public bool Equals(DataRow x, DataRow y)
        {
            if (x.Field<string>(_EqualsField) == y.Field<string>(_EqualsField))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every row gets the same hash, so hashed LINQ operations such as Distinct decide
        /// duplicates entirely by calling Equals against each row already kept.
        /// </summary>
        public int GetHashCode(DataRow obj)
        {
            return 0;
        }
    }

    public class GoodsImmuneRecords
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string batchNo = "";
        /// <summary>
        /// 免疫名称
        /// </summary>
        public string immuneName = "";
        /// <summary>
        /// 日龄
        /// </summary>
        public string feedDays = "";
        /// <summary>
        /// 免疫日期
        /// </summary>
        public string injectionDate = "";
    }

    public class ImmuneRecords
    {
        /// <summary>
        /// 猪耳号
        /// </summary>
        public string earCode = "";
        /// <summary>
        /// 免疫名称
        /// </summary>
        public string immuneName = "";
        /// <summary>
        /// 日龄
        /// </summary>
        public string periodDate = "";
        /// <summary>
        /// 免疫日期
        /// </summary>
        public string injectionDate = "";

    }

    /// <summary>
    /// 用户界面配置
    /// </summary>
    [Serializable]
    public class UserConfig
    {
        public string mainColor;
        public string childColor;
        public string backColor;
        public string userHead;
        public string backTop;
        public string backLeft;
        public string BackGroundOpacity;
        public bool isBackGround;
    }
    #endregion

}
