// 替身（stand-in）：SQL Server 在此不可得。
// 这是 SQLite（Mono.Data.Sqlite）之上的一个小 ADO.NET 提供者：把本站发出的 T-SQL 改写为 SQLite 的写法
// （top N、charIndex、backup/restore database、建表脚本的 identity 与 getdate 缺省值），并像 SQL Server 那样作答
// （20 位的 shopNo 不加引号比较也能相等）。另带一个类似 sqlcmd 的入口，把 db/mttShop.sql 这样的脚本执行进库文件。
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }

        public override DbDataAdapter CreateDataAdapter() { return new StandInAdapter(); }
    }

    public class StandInAdapter : DbDataAdapter { }

    /// <summary>
    /// 连接：Data Source 为库文件，|DataDirectory| 指站点的 App_Data
    /// </summary>
    public class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        private string strPath;

        public override string ConnectionString
        {
            // The getter returns only the rebuilt Data Source, whereas SqlConnection returns the
            // string that was set, minus the password unless Persist Security Info is on.
            get { return "Data Source=" + strPath; }
            set
            {
                string strDir = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                strPath = Regex.Match(value, "Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Replace("|DataDirectory|", strDir + "/");
                Inner.ConnectionString = "Data Source=" + strPath;
            }
        }

        public override string Database { get { return Path.GetFileNameWithoutExtension(strPath); } }

        public override string DataSource { get { return strPath; } }

        public override string ServerVersion { get { return Inner.ServerVersion; } }

        public override ConnectionState State { get { return Inner.State; } }

        /// <summary>
        /// This always throws in the stub, unlike SqlConnection, which switches to the named
        /// database on an open connection.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        public override void Open() { Inner.Open(); }

        public override void Close() { Inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }

        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }

        /// <summary>
        /// restore database：用备份文件替换库文件
        /// </summary>
        internal void Restore(string strFile)
        {
            Inner.Close();
            File.Copy(strFile, strPath, true);
            Inner.Open();
        }
    }

    public class StandInCommand : DbCommand
    {
        private readonly SqliteCommand parameters = new SqliteCommand();

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout starts at 0 and is never passed on to the command that runs, unlike
        /// SqlCommand, whose default is 30 seconds.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return parameters.Parameters; } }

        /// <summary>
        /// Cancel and Prepare do nothing in this stub, unlike SqlCommand, which tries to cancel a
        /// running command or prepares the command on the server.
        /// </summary>
        public override void Cancel() { }

        public override void Prepare() { }

        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }

        private SqliteCommand Sqlite()
        {
            // Parameters and the transaction set on this command are not copied to the SQLite
            // command that actually runs, so they have no effect, unlike with SqlCommand.
            SqliteCommand cmd = ((StandInConnection)DbConnection).Inner.CreateCommand();
            cmd.CommandText = Translate(CommandText);
            return cmd;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Sqlite().ExecuteReader(behavior); }

        public override object ExecuteScalar() { return Sqlite().ExecuteScalar(); }

        public override int ExecuteNonQuery()
        {
            Match m = Regex.Match(CommandText, @"^\s*restore\s+database\s+\S+\s+from\s+disk\s*=\s*'(.*)'\s*$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                ((StandInConnection)DbConnection).Restore(m.Groups[1].Value.Replace("''", "'"));
                return -1;
            }
            return Sqlite().ExecuteNonQuery();
        }

        /// <summary>
        /// T-SQL 改写为 SQLite
        /// </summary>
        public static string Translate(string strSql)
        {
            RegexOptions ic = RegexOptions.IgnoreCase;
            strSql = Regex.Replace(strSql, @"^\s*backup\s+database\s+\S+\s+to\s+disk\s*=", "vacuum into ", ic);
            strSql = Regex.Replace(strSql, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+primary\s+key)?", "integer primary key autoincrement", ic);
            strSql = Regex.Replace(strSql, @"\bgetdate\s*\(\s*\)", "(datetime('now','localtime'))", ic);
            strSql = Regex.Replace(strSql, @"\bcharindex\s*\(\s*('(?:[^']|'')*')\s*,\s*([\w.]+|'(?:[^']|'')*')\s*\)", "instr($2,$1)", ic);
            // 超出 64 位整数的数字：SQL Server 按数值与字符列比较，SQLite 须按文本比较
            strSql = Regex.Replace(strSql, @"([=<>]\s*)(\d{19,})\b", "$1'$2'");
            Match m = Regex.Match(strSql, @"^\s*select\s+top\s+(\d+)\s+(.*)$", ic | RegexOptions.Singleline);
            if (m.Success) { strSql = "select " + m.Groups[2].Value + " limit " + m.Groups[1].Value; }
            return strSql;
        }

        /// <summary>
        /// 类似 sqlcmd：SqlServerStandIn.exe -d 库文件 -i 脚本文件 | -Q 语句；脚本以 GO 行分批，查询结果按行输出，列以 Tab 分隔
        /// </summary>
        public static int Main(string[] args)
        {
            using (StandInConnection conn = new StandInConnection())
            {
                conn.ConnectionString = "Data Source=" + args[1];
                conn.Open();
                string strSql = args[2] == "-i" ? File.ReadAllText(args[3]) : args[3];
                foreach (string strBatch in Regex.Split(strSql, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (strBatch.Trim() == "") { continue; }
                    DbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = strBatch;
                    using (DbDataReader dr = cmd.ExecuteReader())
                    {
                        do
                        {
                            while (dr.Read())
                            {
                                object[] values = new object[dr.FieldCount];
                                dr.GetValues(values);
                                Console.WriteLine(string.Join("\t", values));
                            }
                        } while (dr.NextResult());
                    }
                }
            }
            return 0;
        }
    }
}
