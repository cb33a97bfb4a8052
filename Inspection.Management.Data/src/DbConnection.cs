using System.IO;
using SQLite;

namespace Inspection.Management.Data
{
    /// <summary>
    /// The app's SQLite database: one file in the folder that the platform gives it.
    /// </summary>
    public class DbConnection : IDbConnection
    {
        public const string DatabaseFileName = "InspectionManagement.db3";

        public DbConnection(string folder)
        {
            Directory.CreateDirectory(folder);
            Filename = Path.Combine(folder, DatabaseFileName);
            Connection = new SQLiteConnection(Filename, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
        }

        public string Filename { get; }

        public SQLiteConnection Connection { get; }
    }
}
