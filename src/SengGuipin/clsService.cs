/*
 * Builds select statements as text and runs them through clsSqlConn.SQLReturnDataSet, either as
 * one plain query or as one page of rows numbered with row_number().
 */
using System.Data;

namespace SengGuipin
{
    /// <summary>
    /// 数据查询服务
    /// </summary>
    public class clsService
    {
        /// <summary>
        /// 查询数据表
        /// </summary>
        /// <param name="strTable">表名</param>
        /// <param name="strWhere">条件及排序</param>
        /// <param name="strField">字段</param>
        public static DataSet GetTable(string strTable, string strWhere, string strField)
        {
            return clsSqlConn.SQLReturnDataSet("select " + strField + " from " + strTable + " " + strWhere, strTable);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="strWhere">条件及排序</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="strTableField">第一项为表名，其余为字段</param>
        public static DataTable GetTable(string strWhere, int pageSize, int pageIndex, string[] strTableField)
        {
            // Element 0 is the table, so {"proInfo","Id","ProTitle"} gives the fields
            // "Id,ProTitle" and a default order by Id.
            string strField = string.Join(",", strTableField, 1, strTableField.Length - 1);
            string strOrder = "order by " + strTableField[1];
            // An order by in strWhere is moved into over(), because the row numbering needs the
            // order while the inner query keeps only the condition. The last occurrence is taken,
            // in any letter case.
            int intOrder = strWhere.ToLower().LastIndexOf("order by");
            if (intOrder > -1)
            {
                strOrder = strWhere.Substring(intOrder);
                strWhere = strWhere.Substring(0, intOrder);
            }
            // Row numbers are 1-based, so page 3 of size 10 selects RowNo 21 to 30.
            string strSql = "select " + strField + " from (select row_number() over(" + strOrder + ") as RowNo," + strField
                + " from " + strTableField[0] + " " + strWhere + ") as t where RowNo between " + ((pageIndex - 1) * pageSize + 1)
                + " and " + (pageIndex * pageSize) + " order by RowNo";
            return clsSqlConn.SQLReturnDataSet(strSql, strTableField[0]).Tables[0];
        }
    }
}
