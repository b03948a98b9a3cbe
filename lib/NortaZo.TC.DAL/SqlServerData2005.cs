using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The site database. It keeps the name every page creates it by; it talks to PostgreSQL through Npgsql.
    /// The methods are grouped by interface in the other parts of this class.
    /// </summary>
    public partial class SqlServerData2005 : ITcData
    {
        private const string NOT_FOUND = "Not found in the site database.";
        private readonly string m_ConnectionString;
        private readonly string m_DBName;

        public SqlServerData2005(string dbServer, string dbName)
        {
            m_DBName = dbName;
            m_ConnectionString = ConnectionString(dbServer, dbName);
        }

        /// <summary>
        /// How the site database is reached: database dbName on the PostgreSQL server dbServer, as role totalcontrol with the
        /// password of the application's setting "dbPassword" (without it, PostgreSQL's PGPASSWORD or password file).
        /// </summary>
        public static string ConnectionString(string dbServer, string dbName)
        {
            return new NpgsqlConnectionStringBuilder { Host = dbServer, Database = dbName, Username = "totalcontrol",
                Password = ConfigurationManager.AppSettings["dbPassword"] ?? Environment.GetEnvironmentVariable("PGPASSWORD") }.ToString();
        }

        public string DBName
        {
            get { return m_DBName; }
        }

        private NpgsqlConnection open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(m_ConnectionString);
            connection.Open();
            return connection;
        }

        // The query's parameters are @p0, @p1, ... in the order of args.
        private static NpgsqlCommand command(NpgsqlConnection connection, string sql, object[] args)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        private object scalar(string sql, params object[] args)
        {
            using (NpgsqlConnection connection = open())
            using (NpgsqlCommand cmd = command(connection, sql, args))
            {
                return cmd.ExecuteScalar();
            }
        }

        // The query's single value, or fallback when it gives no row or NULL.
        private T get<T>(string sql, T fallback, params object[] args)
        {
            object result = scalar(sql, args);
            return result == null || result is DBNull ? fallback : (T)Convert.ChangeType(result, typeof(T));
        }

        // The query's single value into value; false with the error message when it gives none or fails.
        private bool read<T>(string sql, ref T value, ref string errorMessage, params object[] args)
        {
            try
            {
                object result = scalar(sql, args);
                if (result == null || result is DBNull)
                {
                    errorMessage = NOT_FOUND;
                    return false;
                }
                value = (T)Convert.ChangeType(result, typeof(T));
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        // Appends the query's rows to table; columns are matched by name.
        private void fill(DataTable table, string sql, params object[] args)
        {
            using (NpgsqlConnection connection = open())
            using (NpgsqlCommand cmd = command(connection, sql, args))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd))
            {
                adapter.Fill(table);
            }
        }
    }
}
