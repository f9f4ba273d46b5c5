/*
 * Gives each test its own copy of the sample data file in a new folder under the temp directory,
 * so one test's edits never reach another, and opens a table over Items on a copy with optional
 * settings applied before Open.
 */
using System;
using System.IO;
using BELNOTEC.Data.JaltaRex.DataBase;
using BELNOTEC.Data.JaltaRex.Table;

namespace Project1.Tests
{
    /// <summary>A copy of the sample database for each test, and a table over its Items.</summary>
    internal static class Sample
    {
        public static string Copy()
        {
            // The "N" format gives 32 hex digits without hyphens, making a new folder name for
            // each call.
            var Dir = Path.Combine(Path.GetTempPath(), "Project1Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            var Path_ = Path.Combine(Dir, "Sample.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.xml"), Path_);
            return Path_;
        }

        public static TKADaoTable Table(string File, Action<TKADaoTable> Setup = null)
        {
            var Database = new TKADaoDatabase(null) { Database = File };
            var Table = new TKADaoTable(null) { Database = Database, TableName = "Items" };
            // Setup runs before Open so settings that shape opening, such as display labels or the
            // encrypter, take effect.
            Setup?.Invoke(Table);
            Table.Open();
            return Table;
        }
    }
}
