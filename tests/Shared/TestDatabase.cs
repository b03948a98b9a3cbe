using System;
using System.IO;
using Npgsql;
using NortaZo.TC.DAL;

namespace NortaZo.TC.Tests
{
    /// <summary>
    /// Makes a fresh site database from the DAL's schema.sql (copied beside the test assembly) on the local PostgreSQL
    /// that scripts/postgres.sh started, and runs SQL in it to put a test's rows in.
    /// </summary>
    public static class TestDatabase
    {
        public const string Server = "127.0.0.1";

        static TestDatabase()
        {
            // The password of the role scripts/postgres.sh creates; the DAL takes it from PGPASSWORD, as no "dbPassword" setting is here.
            Environment.SetEnvironmentVariable("PGPASSWORD", "totalcontrol");
        }

        public static void Create(string dbName)
        {
            Execute("postgres", "DROP DATABASE IF EXISTS \"" + dbName + "\" WITH (FORCE)");
            Execute("postgres", "CREATE DATABASE \"" + dbName + "\"");
            Execute(dbName, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }

        public static void Execute(string dbName, string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(SqlServerData2005.ConnectionString(Server, dbName)))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
