// Stand-in for SQLiteNetExtensions (not served): DeleteAllIds deletes rows of a table by primary key with parameterised SQL, using sqlite-net's mapping for the table and key column names.
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace SQLiteNetExtensions.Extensions
{
    public static class WriteOperations
    {
        // Stay well under SQLite's limit on bound parameters per statement.
        private const int BatchSize = 500;

        /// <summary>Deletes the rows of <typeparamref name="T"/> whose primary key is one of <paramref name="ids"/>.</summary>
        public static void DeleteAllIds<T>(this SQLiteConnection conn, IEnumerable<object> ids)
        {
            if (conn == null)
                throw new ArgumentNullException(nameof(conn));
            if (ids == null)
                throw new ArgumentNullException(nameof(ids));

            var mapping = conn.GetMapping(typeof(T));
            if (mapping.PK == null)
                throw new InvalidOperationException($"Table {mapping.TableName} has no [PrimaryKey]; rows cannot be deleted by id.");

            var all = ids.ToList();
            if (all.Count == 0)
                return;

            var table = RelationshipModel.Quote(mapping.TableName);
            var key = RelationshipModel.Quote(mapping.PK.Name);

            void DeleteBatches()
            {
                for (int start = 0; start < all.Count; start += BatchSize)
                {
                    var batch = all.Skip(start).Take(BatchSize).ToArray();
                    var placeholders = string.Join(",", Enumerable.Repeat("?", batch.Length));
                    conn.Execute($"delete from {table} where {key} in ({placeholders})", batch);
                }
            }

            if (all.Count > BatchSize)
                conn.RunInTransaction(DeleteBatches);
            else
                DeleteBatches();
        }
    }
}
