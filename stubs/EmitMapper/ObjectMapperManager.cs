// Stand-in for EmitMapper's ObjectMapperManager / ObjectsMapper (the EmitMapper library is not
// served by any registry). Only what 045 Common.GameManager calls:
// ObjectMapperManager.DefaultInstance.GetMapper<TFrom, TTo>().Map(from). As with EmitMapper's
// default configuration, public properties and fields are copied by name when the target member
// is writable and can hold the source value; everything else keeps the target's default.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace EmitMapper
{
    public class ObjectMapperManager
    {
        private static readonly ObjectMapperManager _default = new ObjectMapperManager();
        private readonly ConcurrentDictionary<Tuple<Type, Type>, object> _mappers = new ConcurrentDictionary<Tuple<Type, Type>, object>();

        /// <summary>
        /// The shared manager; its mappers are built once per type pair and reused.
        /// </summary>
        public static ObjectMapperManager DefaultInstance
        {
            get { return _default; }
        }

        public ObjectsMapper<TFrom, TTo> GetMapper<TFrom, TTo>()
        {
            return (ObjectsMapper<TFrom, TTo>)_mappers.GetOrAdd(Tuple.Create(typeof(TFrom), typeof(TTo)), key => new ObjectsMapper<TFrom, TTo>());
        }
    }

    public class ObjectsMapper<TFrom, TTo>
    {
        private readonly List<Action<object, object>> _copies = new List<Action<object, object>>();

        internal ObjectsMapper()
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;

            foreach (PropertyInfo source in typeof(TFrom).GetProperties(flags))
            {
                if (!source.CanRead || source.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                PropertyInfo targetProperty = typeof(TTo).GetProperty(source.Name, flags);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.GetSetMethod() != null &&
                    targetProperty.GetIndexParameters().Length == 0 &&
                    targetProperty.PropertyType.IsAssignableFrom(source.PropertyType))
                {
                    PropertyInfo s = source, t = targetProperty;
                    _copies.Add((from, to) => t.SetValue(to, s.GetValue(from, null), null));
                    continue;
                }

                FieldInfo targetField = typeof(TTo).GetField(source.Name, flags);
                if (targetField != null && !targetField.IsInitOnly && targetField.FieldType.IsAssignableFrom(source.PropertyType))
                {
                    PropertyInfo s = source;
                    FieldInfo t = targetField;
                    _copies.Add((from, to) => t.SetValue(to, s.GetValue(from, null)));
                }
            }

            foreach (FieldInfo source in typeof(TFrom).GetFields(flags))
            {
                PropertyInfo targetProperty = typeof(TTo).GetProperty(source.Name, flags);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.GetSetMethod() != null &&
                    targetProperty.PropertyType.IsAssignableFrom(source.FieldType))
                {
                    FieldInfo s = source;
                    PropertyInfo t = targetProperty;
                    _copies.Add((from, to) => t.SetValue(to, s.GetValue(from), null));
                    continue;
                }

                FieldInfo targetField = typeof(TTo).GetField(source.Name, flags);
                if (targetField != null && !targetField.IsInitOnly && targetField.FieldType.IsAssignableFrom(source.FieldType))
                {
                    FieldInfo s = source, t = targetField;
                    _copies.Add((from, to) => t.SetValue(to, s.GetValue(from)));
                }
            }
        }

        /// <summary>
        /// A new TTo with every matching member copied from from; a null source maps to default(TTo).
        /// </summary>
        public TTo Map(TFrom from)
        {
            if (from == null)
            {
                return default(TTo);
            }

            object to = Activator.CreateInstance(typeof(TTo), true);
            foreach (Action<object, object> copy in _copies)
            {
                copy(from, to);
            }
            return (TTo)to;
        }
    }
}
