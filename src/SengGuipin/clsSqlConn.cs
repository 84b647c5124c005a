/*
 * Runs SQL text on a new connection for each call: each method resolves the factory, opens a
 * connection with the static SqlStr and disposes it on return, so SqlStr must be assigned before
 * the first query.
 */
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace SengGuipin
{
    /// <summary>
    /// 数据库操作类
    /// 连接经 DbProviderFactories 打开，提供者由配置 ASPProvider 指定，缺省为 System.Data.SqlClient
    /// </summary>
    public class clsSqlConn
    {
        /// <summary>
        /// 连接字符串
        /// </summary>
        public static string SqlStr;

        private static DbConnection OpenConn(DbProviderFactory factory)
        {
            DbConnection conn = factory.CreateConnection();
            conn.ConnectionString = SqlStr;
            conn.Open();
            return conn;
        }

        private static DbProviderFactory Factory()
        {
            // The provider name is read from configuration on every call and is not cached.
            return DbProviderFactories.GetFactory(ConfigurationManager.AppSettings["ASPProvider"] ?? "System.Data.SqlClient");
        }

        /// <summary>
        /// 执行不返回结果的SQL语句
        /// </summary>
        public static int SQLNotReturn(string strSql)
        {
            using (DbConnection conn = OpenConn(Factory()))
            {
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = strSql;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询，返回数据集
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="tableName">数据表名称</param>
        public static DataSet SQLReturnDataSet(string strSql, string tableName)
        {
            DbProviderFactory factory = Factory();
            using (DbConnection conn = OpenConn(factory))
            {
                // The adapter and the connection come from the same factory, so they belong to one
                // provider.
                DbDataAdapter da = factory.CreateDataAdapter();
                da.SelectCommand = conn.CreateCommand();
                da.SelectCommand.CommandText = strSql;
                DataSet ds = new DataSet();
                // Fill puts the first result into a table named tableName, which callers read back
                // as Tables[0].
                da.Fill(ds, tableName);
                return ds;
            }
        }
    }
}
