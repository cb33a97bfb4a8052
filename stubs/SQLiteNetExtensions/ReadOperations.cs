// Stand-in for SQLiteNetExtensions (not served): GetAllWithChildren reads rows with sqlite-net and fills their [OneToOne]/[ManyToOne]/[OneToMany] properties from the related tables, optionally recursively, guarding against cycles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using SQLite;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// Reads the rows of <typeparamref name="T"/> matching <paramref name="filter"/> (all rows when null) and loads
        /// their relationship properties. With <paramref name="recursive"/> the related entities get their own
        /// relationships loaded too, down the whole graph; each row is loaded once, so cycles end.
        /// </summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false)
            where T : new()
        {
            if (conn == null)
                throw new ArgumentNullException(nameof(conn));

            List<T> rows;
            if (filter == null)
            {
                rows = conn.Table<T>().ToList();
            }
            else
            {
                try
                {
                    // When sqlite-net cannot turn the filter into SQL, this stub falls back to
                    // filtering every row in memory. The library has no such fallback, so there
                    // the NotSupportedException reaches the caller.
                    rows = conn.Table<T>().Where(filter).ToList();
                }
                catch (NotSupportedException)
                {
                    // sqlite-net could not turn the expression into SQL: apply it to the rows in memory.
                    var predicate = filter.Compile();
                    rows = conn.Table<T>().ToList().Where(predicate).ToList();
                }
            }

            var loader = new ChildLoader(conn, recursive);
            foreach (var row in rows)
                loader.Remember(row);
            foreach (var row in rows)
                loader.Load(row);
            return rows;
        }

        private sealed class ChildLoader
        {
            private readonly SQLiteConnection _conn;
            private readonly bool _recursive;
            // One instance per (type, primary key), so a row reached twice is the same object and cycles close on it.
            private readonly Dictionary<(Type, object), object> _identity = new Dictionary<(Type, object), object>();
            private readonly HashSet<object> _loaded = new HashSet<object>(ReferenceComparer.Instance);

            public ChildLoader(SQLiteConnection conn, bool recursive)
            {
                _conn = conn;
                _recursive = recursive;
            }

            public object Remember(object entity)
            {
                if (entity == null)
                    return null;
                var type = entity.GetType();
                var pk = _conn.GetMapping(type).PK;
                if (pk == null)
                    return entity;
                var key = pk.GetValue(entity);
                if (key == null)
                    return entity;
                if (_identity.TryGetValue((type, key), out var known))
                    return known;
                _identity[(type, key)] = entity;
                return entity;
            }

            public void Load(object entity)
            {
                // Iterative walk so deep graphs do not exhaust the stack.
                var pending = new Stack<object>();
                pending.Push(entity);
                while (pending.Count > 0)
                {
                    var current = pending.Pop();
                    if (current == null || !_loaded.Add(current))
                        continue;

                    foreach (var rel in RelationshipModel.For(current.GetType()))
                    {
                        var loaded = LoadRelationship(current, rel);
                        // With recursive set, this stub follows every relationship of each loaded
                        // entity. The library, in a recursive read, follows only relationships
                        // whose attribute asks for cascade read, and this stub's attributes carry
                        // no cascade settings at all.
                        if (!_recursive || loaded == null)
                            continue;
                        foreach (var child in loaded)
                            if (!_loaded.Contains(child))
                                pending.Push(child);
                    }
                }
            }

            /// <summary>Sets the relationship property and returns the entities it now holds.</summary>
            private IEnumerable<object> LoadRelationship(object owner, Relationship rel)
            {
                switch (rel.Kind)
                {
                    case RelationshipKind.ToOneByLocalKey:
                    {
                        var key = rel.LocalKey.GetValue(owner);
                        var target = key == null ? null : FindByPrimaryKey(rel.TargetType, key);
                        rel.Property.SetValue(owner, target);
                        return target == null ? null : new[] { target };
                    }
                    case RelationshipKind.ToOneByInverseKey:
                    {
                        var ownerKey = PrimaryKeyOf(owner);
                        var target = ownerKey == null ? null : FindByColumn(rel.TargetType, rel.RemoteKey, ownerKey).FirstOrDefault();
                        rel.Property.SetValue(owner, target);
                        return target == null ? null : new[] { target };
                    }
                    case RelationshipKind.ToMany:
                    {
                        var ownerKey = PrimaryKeyOf(owner);
                        var children = ownerKey == null ? new List<object>() : FindByColumn(rel.TargetType, rel.RemoteKey, ownerKey);
                        rel.Property.SetValue(owner, MakeCollection(rel, children));
                        return children;
                    }
                    default:
                        throw new InvalidOperationException("Unknown relationship kind " + rel.Kind);
                }
            }

            private object PrimaryKeyOf(object entity)
            {
                var mapping = _conn.GetMapping(entity.GetType());
                if (mapping.PK == null)
                    throw new InvalidOperationException($"Table {mapping.TableName} has no [PrimaryKey]; its relationships cannot be loaded.");
                return mapping.PK.GetValue(entity);
            }

            private object FindByPrimaryKey(Type type, object key)
            {
                if (_identity.TryGetValue((type, key), out var known))
                    return known;
                var mapping = _conn.GetMapping(type);
                if (mapping.PK == null)
                    throw new InvalidOperationException($"Table {mapping.TableName} has no [PrimaryKey]; it cannot be the target of a foreign key.");
                var sql = $"select * from {RelationshipModel.Quote(mapping.TableName)} where {RelationshipModel.Quote(mapping.PK.Name)} = ? limit 1";
                var row = _conn.Query(mapping, sql, key).FirstOrDefault();
                return row == null ? null : Remember(row);
            }

            private List<object> FindByColumn(Type type, System.Reflection.PropertyInfo property, object value)
            {
                var mapping = _conn.GetMapping(type);
                var column = RelationshipModel.ColumnFor(mapping, property);
                var sql = $"select * from {RelationshipModel.Quote(mapping.TableName)} where {RelationshipModel.Quote(column.Name)} = ?";
                return _conn.Query(mapping, sql, value).Select(Remember).ToList();
            }

            private static object MakeCollection(Relationship rel, List<object> items)
            {
                if (rel.IsArray)
                {
                    var array = Array.CreateInstance(rel.TargetType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(rel.TargetType));
                foreach (var item in items)
                    list.Add(item);
                return list;
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
