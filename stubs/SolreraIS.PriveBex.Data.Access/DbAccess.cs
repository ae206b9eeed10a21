// Stand-in for the PriveBex data-access library: runs the plug-in's SQL Server queries on MariaDB.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SolreraIS.PriveBex.Data.Access
{
    public class DbAccess
    {
        // MariaDB has no table hints; the queries' only SQL Server-only syntax is WITH (NOLOCK).
        private static readonly Regex NoLock = new Regex(@"\bWITH\s*\(\s*NOLOCK\s*\)", RegexOptions.IgnoreCase);

        private readonly string connectionString;

        public DbAccess(string databaseType, string server, string database, string user, string password)
        {
            connectionString = new MySqlConnectionStringBuilder
            {
                Server = server,
                Database = database,
                UserID = user,
                Password = password
            }.ConnectionString;
        }

        public List<Dictionary<string, object>> ExecuteToDictionary(DbParameter[] pList, ref DbParameter[] pOut, string query, ref string ErrMsg)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            try
            {
                using (MySqlConnection connection = new MySqlConnection(connectionString))
                using (MySqlCommand command = new MySqlCommand(NoLock.Replace(query, string.Empty), connection))
                {
                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[reader.GetName(i)] = reader.GetValue(i);
                            }
                            rows.Add(row);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                throw;
            }

            return rows;
        }
    }
}
