// Stand-in for SQLiteNetExtensions (not served): the attributes that mark foreign keys and relationship (navigation) properties; relationship attributes derive from sqlite-net's IgnoreAttribute so those properties are never mapped as columns.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Marks a mapped column property as holding the primary key of a row of <see cref="ForeignType"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType ?? throw new ArgumentNullException(nameof(foreignType));
        }

        /// <summary>The entity type the key points to.</summary>
        public Type ForeignType { get; }
    }

    /// <summary>
    /// A single related entity. It is found through <see cref="ForeignKey"/> (a property of this class),
    /// else through the one property of this class marked [ForeignKey(typeof(Related))],
    /// else through the one property of the related class marked [ForeignKey(typeof(ThisClass))] (inverse side).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class OneToOneAttribute : IgnoreAttribute
    {
        public OneToOneAttribute()
        {
        }

        public OneToOneAttribute(string foreignKey)
        {
            ForeignKey = foreignKey;
        }

        /// <summary>Name of the property of this class that holds the related row's primary key.</summary>
        public string ForeignKey { get; set; }
    }

    /// <summary>
    /// A list of related entities (property of type List&lt;X&gt;, IList&lt;X&gt;, ICollection&lt;X&gt;,
    /// IEnumerable&lt;X&gt; or X[]): the rows of X whose [ForeignKey(typeof(ThisClass))] property equals this row's primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class OneToManyAttribute : IgnoreAttribute
    {
    }

    /// <summary>
    /// The single "parent" entity that this row points to, through <see cref="ForeignKey"/> or else the one
    /// property of this class marked [ForeignKey(typeof(Related))].
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ManyToOneAttribute : IgnoreAttribute
    {
        public ManyToOneAttribute()
        {
        }

        /// <summary>Name of the property of this class that holds the related row's primary key.</summary>
        public string ForeignKey { get; set; }
    }
}
