/*
 * Per-table data access: each BLxxx derives from BLBase of itself, so the static strTable is fixed
 * once per class from its name. Reads go through clsService.GetTable. Inserts are built by
 * reflection from a model's public properties, and BLproInfo adds an update built from paired
 * field and value arrays.
 */
using System;
using System.Data;
using System.Reflection;
using SengGuipin;

namespace mttShopBL
{
    /// <summary>
    /// 业务层基类，表名为类名去掉 BL
    /// </summary>
    public class BLBase<T>
    {
        /// <summary>
        /// Drops the first two characters of the type name: BLUserInfo maps to UserInfo, and
        /// BLSystem_Var maps to System_Var.
        /// </summary>
        protected static readonly string strTable = typeof(T).Name.Substring(2);

        /// <summary>
        /// 查询，出错返回 null
        /// </summary>
        /// <param name="dataTableName">数据表名称</param>
        /// <param name="strWhere">条件</param>
        /// <param name="strCond">字段</param>
        public static DataTable getDtb(string dataTableName, string strWhere, string strCond)
        {
            try
            {
                DataTable dtb = clsService.GetTable(strTable, strWhere, strCond).Tables[0];
                dtb.TableName = dataTableName;
                return dtb;
            }
            catch
            {
                // Any failure becomes null, so callers must check for null before using the table.
                return null;
            }
        }

        /// <summary>
        /// 按实体的属性插入一行
        /// </summary>
        protected static int Add(object model)
        {
            string strFields = "";
            string strValues = "";
            foreach (PropertyInfo pi in model.GetType().GetProperties())
            {
                strFields += "," + pi.Name;
                // Each value becomes a quoted literal with single quotes doubled, so Logtype 1
                // becomes '1' and a null property becomes ''. Names and values come from the same
                // loop, so they stay in the same order.
                strValues += ",'" + Convert.ToString(pi.GetValue(model, null)).Replace("'", "''") + "'";
            }
            return clsSqlConn.SQLNotReturn("insert into " + strTable + " (" + strFields.Substring(1) + ") values (" + strValues.Substring(1) + ")");
        }
    }

    public class BLwebBase : BLBase<BLwebBase> { }

    public class BLUserInfo : BLBase<BLUserInfo> { }

    public class BLSystem_Var : BLBase<BLSystem_Var> { }

    public class BLMenuInfo : BLBase<BLMenuInfo> { }

    public class BLposter : BLBase<BLposter> { }

    public class BLproInfo : BLBase<BLproInfo>
    {
        /// <summary>
        /// 修改，strValues 为SQL表达式
        /// </summary>
        public static int Update(string[] strFields, string[] strValues, string strWhere)
        {
            string strSet = "";
            for (int i = 0; i < strFields.Length; i++)
            {
                // Values go in unquoted, so text must already carry its quotes, while an
                // expression like hits+1 works as it is. strValues needs at least as many items as
                // strFields.
                strSet += "," + strFields[i] + "=" + strValues[i];
            }
            return clsSqlConn.SQLNotReturn("update " + strTable + " set " + strSet.Substring(1) + " " + strWhere);
        }
    }

    public class BLshopCart : BLBase<BLshopCart>
    {
        public static int Insert(Md_shopCart model) { return Add(model); }
    }

    public class BLdetailCart : BLBase<BLdetailCart>
    {
        public static int Insert(Md_detailCart model) { return Add(model); }
    }

    public class BLSystem_Log : BLBase<BLSystem_Log>
    {
        public static int Insert(Md_System_Log model) { return Add(model); }
    }
}
