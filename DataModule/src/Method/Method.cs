/*
 * Static helpers that convert data between forms. Structs are copied to and from raw bytes through
 * unmanaged memory. Objects are serialized with BinaryFormatter, and on the way back a binder
 * limits which types may be rebuilt. DataTable rows and model objects are mapped onto each other
 * through public instance fields or properties found by reflection. The methods share no state.
 * The table converters depend on the generic member lookups further down.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
namespace DataModule.Method
{
    public class Method
    {
        /// <summary>
        /// 封包转换，传入结构体，返回预存数组
        /// </summary>
        /// <param name="structObj"></param>
        /// <returns></returns>
        public static byte[] StructToBytes(object structObj)
        {
            // Marshal.SizeOf gives the unmanaged size, so the bytes follow the struct's
            // marshalling layout, not its managed layout.
            int iLenth = Marshal.SizeOf(structObj);

            byte[] bytesData = new byte[iLenth];
            IntPtr structPtr = Marshal.AllocHGlobal(iLenth);
            // fDeleteOld is false because the freshly allocated buffer holds no earlier structure
            // to release.
            Marshal.StructureToPtr(structObj, structPtr, false);
            Marshal.Copy(structPtr, bytesData, 0, iLenth);
            Marshal.FreeHGlobal(structPtr);

            return bytesData;
        }

        /// <summary>
        /// 解包，传入预存数组，返回结构体
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object BytesToStuct(byte[] bytes, Type type)
        {
            //结构体长度
            int iLenth = Marshal.SizeOf(type);

            //数组长度小于结构体长度时，返回空
            if (iLenth > bytes.Length)
                return null;

            //分配结构体大小的内存
            IntPtr structPtr = Marshal.AllocHGlobal(iLenth);
            //将byte数组拷到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, iLenth);

            //将内存空间转换为目标结构体
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回结构体
            return obj;
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static byte[] GetBinaryFormatData(object msg)
        {
            byte[] data = null;
            MemoryStream stream = new MemoryStream();

            IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, msg);
            // ToArray returns a copy of the written bytes, so the result stays readable after the
            // stream is closed.
            data = stream.ToArray();

            stream.Close();
            stream.Dispose();
            return data;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="binaryData"></param>
        /// <returns></returns>
        public static object RetrieveObject(byte[] binaryData)
        {
            MemoryStream stream = new MemoryStream(binaryData);
            stream.Position = 0;
            IFormatter formatter = new BinaryFormatter();
            // Each type named in the stream goes through MessageBinder.BindToType before it is
            // created, so an unlisted type ends deserialization with an exception.
            formatter.Binder = new MessageBinder();
            object obj = formatter.Deserialize(stream);

            return obj;
        }

        private sealed class MessageBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unresolvable name gives null, and both unknown and
                // disallowed types end in the same SerializationException.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Type not allowed: " + typeName);
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[][] recurses twice and is
                // accepted because int is primitive.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Any type from this helper's assembly or from the assembly that holds DataTable
                // and DataSet is accepted, as is ArrayList.
                if (type.Assembly == typeof(Method).Assembly || type.Assembly == typeof(DataTable).Assembly
                    || type == typeof(System.Collections.ArrayList))
                    return true;
                // Past this point only core-library types remain. Anything from another assembly
                // is rejected here.
                if (type.Assembly != typeof(object).Assembly)
                    return false;
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version))
                    return true;
                // A generic collection passes only when every type argument passes. For example,
                // Dictionary<string, DataTable> is accepted because string passes at the primitive
                // list and DataTable passes at the assembly check.
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public static FieldInfo[] GetFieldInfoArray(object tp)
        {
            FieldInfo[] fieldInfoArr = null;
            try
            {
                // This overload uses the runtime type. A null argument makes GetType throw, which
                // the catch turns into a null return.
                System.Type type = tp.GetType();
                fieldInfoArr = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            }
            catch (System.Exception)
            {
                return null;
            }
            return fieldInfoArr;
        }
        /// <summary>
        /// 将数据table转换成对象集合
        /// Use Model.FieldName
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> GetModelFromTable<T>(System.Data.DataTable dt) where T : GenericClass, new()
        {
            List<T> lstModel = new List<T>();
            FieldInfo[] fieldInf = GetFieldInfoArray<T>();
            //rows
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                T model = new T();
                for (int j = 0; j < fieldInf.Length; j++)
                {
                    // The DataRow indexer throws when the table has no column named like the
                    // field. SetValue throws when the cell value does not fit the field's type,
                    // for example DBNull into a string field.
                    fieldInf[j].SetValue(model, dt.Rows[i][fieldInf[j].Name]);
                }
                lstModel.Add(model);
            }
            return lstModel;
        }
        public static System.Data.DataTable GetTableFromModel<T>(List<T> lstModel) where T : GenericClass
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            FieldInfo[] fieldInf = GetFieldInfoArray<T>();
            //set table's columns_names
            for (int i = 0; i < fieldInf.Length; i++)
            {
                // Columns are added without a type, so they are string columns, and each assigned
                // value is stored as text, for example 5 becomes "5".
                dt.Columns.Add(fieldInf[i].Name);
            }
            //values
            for (int i = 0; i < lstModel.Count; i++)
            {
                System.Data.DataRow dr = dt.NewRow();
                for (int j = 0; j < fieldInf.Length; j++)
                {
                    dr[fieldInf[j].Name] = fieldInf[j].GetValue(lstModel[i]);
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Unlike the list overload, this one reads public properties instead of fields and always
        /// builds a table with exactly one row.
        /// </summary>
        public static System.Data.DataTable GetTableFromModel<T>(T lstModel) where T : GenericClass
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            PropertyInfo[] propertyInfo = GetPropertieInfoArray<T>();
            //set table's columns_names
            for (int i = 0; i < propertyInfo.Length; i++)
            {
                dt.Columns.Add(propertyInfo[i].Name);
            }
            //values
            System.Data.DataRow dr = dt.NewRow();
            for (int j = 0; j < propertyInfo.Length; j++)
            {
                dr[propertyInfo[j].Name] = propertyInfo[j].GetValue(lstModel, null);
            }
            dt.Rows.Add(dr);
            return dt;
        }



        /// <summary>
        /// 将数据table转换成对象集合
        /// Use Model.PropertyName
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> GetModelFromTableUsePropertyNotParentChild<T>(System.Data.DataTable dt) where T : GenericClass, new()
        {
            List<T> lstModel = new List<T>();
            PropertyInfo[] fieldInf = GetPropertieInfoArray<T>();
            //rows
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                T model = new T();
                for (int j = 0; j < fieldInf.Length; j++)
                {
                    // DBNull becomes "", and any other value becomes its ToString text, so every
                    // public property of T must accept a string.
                    string value = ((dt.Rows[i][fieldInf[j].Name] is System.DBNull) ? "" : dt.Rows[i][fieldInf[j].Name].ToString());
                    fieldInf[j].SetValue(model, value, null);
                }
                lstModel.Add(model);
            }
            return lstModel;
        }
        //Model.PropertyName
        public static PropertyInfo[] GetPropertieInfoArray<T>() where T : GenericClass
        {
            PropertyInfo[] PropertyInfoArr = null;
            try
            {
                // typeof(T) is the compile-time type, so public members declared only on a
                // subclass are not returned.
                System.Type type = typeof(T);
                PropertyInfoArr = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            }
            catch (System.Exception)
            {
                return null;
            }
            return PropertyInfoArr;
        }
        //Model.FieldName
        public static FieldInfo[] GetFieldInfoArray<T>() where T : GenericClass
        {
            FieldInfo[] fieldInfoArr = null;
            try
            {
                System.Type type = typeof(T);
                fieldInfoArr = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            }
            catch (System.Exception)
            {
                return null;
            }
            return fieldInfoArr;
        }

        public static System.Array Redim(System.Array origArray, int desiredSize)
        {
            Type t = origArray.GetType().GetElementType();
            // The new array keeps the element type of the original.
            System.Array newArray = System.Array.CreateInstance(t, desiredSize);
            // Only the overlap is copied. Resizing 5 elements to 3 keeps the first 3, and resizing
            // to 8 leaves the last 3 at their default values.
            System.Array.Copy(origArray, 0, newArray, 0, Math.Min(origArray.Length, desiredSize));
            return newArray;
        }
        /// <summary>
        ///比较两时间之间的差额
        /// </summary>
        /// <param name="DateTime1"></param>
        /// <param name="DateTime2"></param>
        /// <returns></returns>
        public static string DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            string dateDiff = null;
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            // Duration makes the span non-negative, so the argument order does not matter.
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            // Everything from the first '.' on is dropped, so 90.75 seconds gives "90".
            dateDiff = ts.TotalSeconds.ToString().Split('.')[0];
            return dateDiff;
        }
    }
}
