// Stand-in for SQLiteNetExtensions (not served): works out, per entity type, which properties are relationships and which foreign-key properties link them, from the attributes and sqlite-net's table mapping.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    internal enum RelationshipKind
    {
        /// <summary>Single entity found by the key held in a property of the owner.</summary>
        ToOneByLocalKey,
        /// <summary>Single entity whose foreign key property points back to the owner's primary key.</summary>
        ToOneByInverseKey,
        /// <summary>Collection of entities whose foreign key property points to the owner's primary key.</summary>
        ToMany,
    }

    internal sealed class Relationship
    {
        public PropertyInfo Property;
        public RelationshipKind Kind;
        /// <summary>The related entity type (element type for collections).</summary>
        public Type TargetType;
        /// <summary>Owner property holding the target's primary key (ToOneByLocalKey).</summary>
        public PropertyInfo LocalKey;
        /// <summary>Target property holding the owner's primary key (ToOneByInverseKey, ToMany).</summary>
        public PropertyInfo RemoteKey;
        /// <summary>True when a ToMany property is an array rather than a list type.</summary>
        public bool IsArray;
    }

    internal static class RelationshipModel
    {
        private static readonly ConcurrentDictionary<Type, IReadOnlyList<Relationship>> Cache =
            new ConcurrentDictionary<Type, IReadOnlyList<Relationship>>();

        public static IReadOnlyList<Relationship> For(Type type) => Cache.GetOrAdd(type, Build);

        private static IReadOnlyList<Relationship> Build(Type owner)
        {
            var result = new List<Relationship>();
            foreach (var prop in owner.GetRuntimeProperties())
            {
                if (prop.GetMethod == null || prop.GetMethod.IsStatic || prop.GetIndexParameters().Length != 0)
                    continue;

                var oneToOne = prop.GetCustomAttribute<OneToOneAttribute>(true);
                var manyToOne = prop.GetCustomAttribute<ManyToOneAttribute>(true);
                var oneToMany = prop.GetCustomAttribute<OneToManyAttribute>(true);
                // This stub recognizes only [OneToOne], [ManyToOne] and [OneToMany]. The library
                // also loads [ManyToMany] and [TextBlob] properties, which are left untouched
                // here.
                if (oneToOne == null && manyToOne == null && oneToMany == null)
                    continue;

                if (prop.SetMethod == null)
                    throw new InvalidOperationException($"Relationship property {owner.Name}.{prop.Name} has no setter.");

                if (oneToMany != null)
                    result.Add(BuildToMany(owner, prop));
                else if (oneToOne != null)
                    result.Add(BuildToOne(owner, prop, oneToOne.ForeignKey, allowInverse: true));
                else
                    result.Add(BuildToOne(owner, prop, manyToOne.ForeignKey, allowInverse: false));
            }
            return result;
        }

        private static Relationship BuildToMany(Type owner, PropertyInfo prop)
        {
            var elementType = CollectionElementType(prop.PropertyType, out bool isArray);
            if (elementType == null)
                throw new InvalidOperationException(
                    $"[OneToMany] property {owner.Name}.{prop.Name} must be a List<T>, IList<T>, ICollection<T>, IEnumerable<T> or T[]; it is {prop.PropertyType.Name}.");

            var remoteKey = SingleForeignKey(elementType, owner);
            if (remoteKey == null)
                throw new InvalidOperationException(
                    $"[OneToMany] property {owner.Name}.{prop.Name}: {elementType.Name} has no property marked [ForeignKey(typeof({owner.Name}))].");

            return new Relationship
            {
                Property = prop,
                Kind = RelationshipKind.ToMany,
                TargetType = elementType,
                RemoteKey = remoteKey,
                IsArray = isArray,
            };
        }

        private static Relationship BuildToOne(Type owner, PropertyInfo prop, string foreignKeyName, bool allowInverse)
        {
            var target = prop.PropertyType;
            if (!string.IsNullOrEmpty(foreignKeyName))
            {
                var local = owner.GetRuntimeProperty(foreignKeyName);
                if (local == null)
                    throw new InvalidOperationException(
                        $"Relationship property {owner.Name}.{prop.Name} names foreign key '{foreignKeyName}', which is not a property of {owner.Name}.");
                return new Relationship { Property = prop, Kind = RelationshipKind.ToOneByLocalKey, TargetType = target, LocalKey = local };
            }

            var localKey = SingleForeignKey(owner, target);
            if (localKey != null)
                return new Relationship { Property = prop, Kind = RelationshipKind.ToOneByLocalKey, TargetType = target, LocalKey = localKey };

            if (allowInverse)
            {
                var remoteKey = SingleForeignKey(target, owner);
                if (remoteKey != null)
                    return new Relationship { Property = prop, Kind = RelationshipKind.ToOneByInverseKey, TargetType = target, RemoteKey = remoteKey };
            }

            throw new InvalidOperationException(
                $"Relationship property {owner.Name}.{prop.Name}: no foreign key named on the attribute, no property of {owner.Name} marked [ForeignKey(typeof({target.Name}))]"
                + (allowInverse ? $", and no property of {target.Name} marked [ForeignKey(typeof({owner.Name}))]." : "."));
        }

        /// <summary>
        /// The property of <paramref name="declaring"/> marked [ForeignKey] pointing at <paramref name="pointsTo"/>:
        /// an exact type match wins over a match on a base type; more than one candidate is an error.
        /// </summary>
        private static PropertyInfo SingleForeignKey(Type declaring, Type pointsTo)
        {
            var keyed = declaring.GetRuntimeProperties()
                .Select(p => new { Prop = p, Fk = p.GetCustomAttribute<ForeignKeyAttribute>(true) })
                .Where(x => x.Fk != null)
                .ToList();

            var exact = keyed.Where(x => x.Fk.ForeignType == pointsTo).Select(x => x.Prop).ToList();
            var candidates = exact.Count > 0
                ? exact
                : keyed.Where(x => x.Fk.ForeignType.GetTypeInfo().IsAssignableFrom(pointsTo.GetTypeInfo())).Select(x => x.Prop).ToList();

            if (candidates.Count > 1)
                throw new InvalidOperationException(
                    $"{declaring.Name} has several properties marked [ForeignKey(typeof({pointsTo.Name}))] ({string.Join(", ", candidates.Select(c => c.Name))}); name the one to use on the relationship attribute.");
            return candidates.FirstOrDefault();
        }

        private static Type CollectionElementType(Type type, out bool isArray)
        {
            isArray = false;
            if (type.IsArray)
            {
                isArray = true;
                return type.GetElementType();
            }
            var info = type.GetTypeInfo();
            if (!info.IsGenericType)
                return null;
            var def = info.GetGenericTypeDefinition();
            if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(ICollection<>)
                || def == typeof(IEnumerable<>) || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>))
                return info.GenericTypeArguments[0];
            return null;
        }

        /// <summary>The sqlite-net column that stores <paramref name="property"/>.</summary>
        public static TableMapping.Column ColumnFor(TableMapping mapping, PropertyInfo property)
        {
            var column = mapping.Columns.FirstOrDefault(c => c.PropertyName == property.Name);
            if (column == null)
                throw new InvalidOperationException(
                    $"Property {property.DeclaringType?.Name}.{property.Name} is not a mapped column of table {mapping.TableName}.");
            return column;
        }

        public static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }
}
