/*
 * Wraps one SQLite connection, built from a database path, behind methods that each run a single
 * parameterized statement. ExecuteNonQuery, ExecuteScalar and ExecuteDataTable open the connection
 * if needed and close it in finally. The connection is therefore closed after each call, even if
 * the caller had opened it beforehand. ExecuteReader instead leaves it open and hands closing to
 * the returned reader. TableExists builds on ExecuteScalar, and Dispose releases the connection,
 * after which the helper cannot be used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// SQLite帮助类
    /// </summary>
    public class SQLiteHelper : IDisposable
    {
        private SQLiteConnection _connection;

        /// <summary>
        /// 连接字符串
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SQLiteHelper(string dbPath)
        {
            // The path is placed into the connection string as given; the connection is created
            // here but not opened until a query runs.
            _connectionString = "Data Source=" + dbPath + ";Version=3;";
            _connection = new SQLiteConnection(_connectionString);
        }

        /// <summary>
        /// 打开数据库连接
        /// </summary>
        public void OpenConnection()
        {
            // Does nothing when the connection is already open, so the Execute methods can call it
            // each time.
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void CloseConnection()
        {
            if (_connection.State != ConnectionState.Closed)
            {
                _connection.Close();
            }
        }

        /// <summary>
        /// 执行查询语句，返回受影响的行数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, Dictionary<string, object> parameters = null)
        {
            try
            {
                OpenConnection();
                using (var command = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            // Each key is used as the parameter name, e.g. "@tableName", and a
                            // null value is sent as DBNull.Value so SQL sees NULL.
                            command.Parameters.AddWithValue(param.Key, param.Value ?? DBNull.Value);
                        }
                    }
                    return command.ExecuteNonQuery();
                }
            }
            finally
            {
                // Runs after success or failure, so an exception from the command still leaves the
                // connection closed.
                CloseConnection();
            }
        }

        /// <summary>
        /// 执行查询语句，返回第一行第一列的结果
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql, Dictionary<string, object> parameters = null)
        {
            try
            {
                OpenConnection();
                using (var command = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            command.Parameters.AddWithValue(param.Key, param.Value ?? DBNull.Value);
                        }
                    }
                    // Null when the query yields no row; a NULL in the first column comes back as
                    // DBNull.Value.
                    return command.ExecuteScalar();
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// 执行查询语句，返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, Dictionary<string, object> parameters = null)
        {
            try
            {
                OpenConnection();
                using (var command = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            command.Parameters.AddWithValue(param.Key, param.Value ?? DBNull.Value);
                        }
                    }
                    using (var adapter = new SQLiteDataAdapter(command))
                    {
                        DataTable dt = new DataTable();
                        // Fill reads every row before the connection closes, so the returned table
                        // stays usable afterwards.
                        adapter.Fill(dt);
                        return dt;
                    }
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// 执行查询语句，返回SQLiteDataReader
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public SQLiteDataReader ExecuteReader(string sql, Dictionary<string, object> parameters = null)
        {
            OpenConnection();
            var command = new SQLiteCommand(sql, _connection);
            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    command.Parameters.AddWithValue(param.Key, param.Value ?? DBNull.Value);
                }
            }
            // The connection stays open until the caller closes or disposes the returned reader,
            // which then closes the connection too. Another Execute call in between closes the
            // connection under the reader.
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool TableExists(string tableName)
        {
            string sql = "SELECT name FROM sqlite_master WHERE type='table' AND name=@tableName";
            var parameters = new Dictionary<string, object>
            {
                { "@tableName", tableName }
            };
            object result = ExecuteScalar(sql, parameters);
            // The name must match exactly as stored in sqlite_master; a missing table gives a null
            // result and so false.
            return result != null && result.ToString() == tableName;
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            // The field is null after the first call, so calling Dispose twice does nothing more;
            // any other method called afterwards fails on the null connection.
            if (_connection != null)
            {
                if (_connection.State != ConnectionState.Closed)
                {
                    _connection.Close();
                }
                _connection.Dispose();
                _connection = null;
            }
        }

    }

    /// <summary>
    /// SQLiteConnection扩展方法
    /// </summary>
    public static class SQLiteConnectionExtensions
    {
        /// <summary>
        /// 判断Connection是否已开启事务
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static bool HasTransaction(this SQLiteConnection connection)
        {
            // Looks up a public instance property named Transaction on the runtime type by
            // reflection; when there is none, or its value is null, the result is false.
            var prop = connection.GetType().GetProperty("Transaction");
            return prop?.GetValue(connection) != null;
        }

    }

}
