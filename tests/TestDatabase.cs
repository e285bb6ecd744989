using System;
using System.IO;
using Mono.Data.Sqlite;

namespace AlmeNia.Tests
{
    /// <summary>
    /// The program's database, at the path its connection string names, made anew from
    /// AlmeniaDDBB.sql (copied beside the tests) as start.sh makes it.
    /// </summary>
    internal static class TestDatabase
    {
        internal const string path = "/Almenia/QCR/AlmeniaDDBBv2.mdb";

        internal static void recreate()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlmeniaDDBB.sql")));
        }

        /// <summary>
        /// Runs SQL straight on the file, to lay out the rows a test starts from.
        /// </summary>
        internal static void execute(string sql)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                new SqliteCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }
}
