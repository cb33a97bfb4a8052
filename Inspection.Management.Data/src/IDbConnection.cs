/*
 * Exposes a SQLite database's file name and its open connection.
 */
using SQLite;

namespace Inspection.Management.Data
{
    public interface IDbConnection
    {
        string Filename { get; }
        SQLiteConnection Connection { get; }
    }
}
