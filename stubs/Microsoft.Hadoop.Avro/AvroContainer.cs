// Stand-in for Microsoft.Hadoop.Avro (Microsoft's Avro library, not served by the package registry),
// as called by 052 Common.BigData: AvroContainer.CreateWriter<T>/CreateReader<T>, SequentialWriter<T>,
// SequentialReader<T> and Codec. The container files are real Avro object container files written and
// read by Apache.Avro; the schema of T is made by reflection the way the Microsoft serializer does for
// data contracts: a [DataContract] class is a record of its [DataMember] properties (by Order, then
// name; a class without [DataContract] uses its public read/write properties), an enum is an Avro enum
// of its member names, a Guid is fixed(16), a DateTime is its ticks as a long, lists and arrays are
// arrays, and a reference-type member is a union with null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Avro;
using Avro.File;
using Avro.Generic;

namespace Microsoft.Hadoop.Avro.Container
{
    /// <summary>
    /// Compression of the container's blocks.
    /// </summary>
    public enum Codec
    {
        Null,
        Deflate,
    }

    public interface IAvroWriter<T> : IDisposable
    {
        void Write(T item);
        void Flush();
    }

    public interface IAvroReader<T> : IDisposable
    {
        IEnumerable<T> Objects { get; }
    }

    public static class AvroContainer
    {
        public static IAvroWriter<T> CreateWriter<T>(Stream stream, Codec codec)
        {
            return new ContainerWriter<T>(stream, codec);
        }

        public static IAvroReader<T> CreateReader<T>(Stream stream, bool leaveOpen)
        {
            return new ContainerReader<T>(stream, leaveOpen);
        }
    }

    /// <summary>
    /// Writes objects to a container; a sync marker follows every syncNumberOfObjects objects.
    /// </summary>
    public sealed class SequentialWriter<T> : IDisposable
    {
        private readonly IAvroWriter<T> _writer;
        private readonly int _syncNumberOfObjects;
        private int _count;

        public SequentialWriter(IAvroWriter<T> writer, int syncNumberOfObjects)
        {
            if (writer == null) throw new ArgumentNullException(nameof(writer));
            if (syncNumberOfObjects <= 0) throw new ArgumentOutOfRangeException(nameof(syncNumberOfObjects));
            _writer = writer;
            _syncNumberOfObjects = syncNumberOfObjects;
        }

        public void Write(T item)
        {
            _writer.Write(item);
            if (++_count % _syncNumberOfObjects == 0)
            {
                _writer.Flush();
            }
        }

        /// <summary>
        /// Only flushes the wrapped container writer and leaves it open, so the caller must still
        /// dispose that writer to finish the file; the library's SequentialWriter disposes the
        /// writer it wraps when it is disposed.
        /// </summary>
        public void Dispose()
        {
            _writer.Flush();
        }
    }

    public sealed class SequentialReader<T> : IDisposable
    {
        private readonly IAvroReader<T> _reader;

        public SequentialReader(IAvroReader<T> reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            _reader = reader;
        }

        public IEnumerable<T> Objects => _reader.Objects;

        public void Dispose()
        {
            _reader.Dispose();
        }
    }

    internal sealed class ContainerWriter<T> : IAvroWriter<T>
    {
        private readonly ReflectionSchema _schema;
        private readonly IFileWriter<object> _writer;

        public ContainerWriter(Stream stream, Codec codec)
        {
            _schema = ReflectionSchema.For(typeof(T));
            var datumWriter = new GenericDatumWriter<object>(_schema.Schema);
            var avroCodec = codec == Codec.Deflate
                ? global::Avro.File.Codec.CreateCodec(global::Avro.File.Codec.Type.Deflate)
                : global::Avro.File.Codec.CreateCodec(global::Avro.File.Codec.Type.Null);
            // The caller owns the stream and reads it back after disposing the writer.
            _writer = DataFileWriter<object>.OpenWriter(datumWriter, stream, avroCodec, true);
        }

        public void Write(T item)
        {
            _writer.Append(_schema.ToAvro(typeof(T), _schema.Schema, item));
        }

        public void Flush()
        {
            _writer.Sync();
        }

        public void Dispose()
        {
            _writer.Dispose();
        }
    }

    internal sealed class ContainerReader<T> : IAvroReader<T>
    {
        private readonly ReflectionSchema _schema;
        private readonly IFileReader<object> _reader;

        public ContainerReader(Stream stream, bool leaveOpen)
        {
            _schema = ReflectionSchema.For(typeof(T));
            _reader = DataFileReader<object>.OpenReader(stream, _schema.Schema, leaveOpen);
        }

        public IEnumerable<T> Objects
        {
            get
            {
                foreach (object datum in _reader.NextEntries)
                {
                    yield return (T)_schema.FromAvro(typeof(T), _schema.Schema, datum);
                }
            }
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }

    /// <summary>
    /// The Avro schema of a CLR type and the conversion of its values to Apache.Avro's generic
    /// datums and back.
    /// </summary>
    internal sealed class ReflectionSchema
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();
        private readonly Dictionary<Type, Schema> _named = new Dictionary<Type, Schema>();

        public Schema Schema { get; private set; }

        public static ReflectionSchema For(Type type)
        {
            var result = new ReflectionSchema();
            var json = result.Build(type, new HashSet<Type>());
            result.Schema = Schema.Parse(json);
            return result;
        }

        private static bool IsList(Type type, out Type element)
        {
            element = null;
            if (type == typeof(string) || type == typeof(byte[]))
            {
                return false;
            }
            if (type.IsArray)
            {
                element = type.GetElementType();
                return true;
            }
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
            {
                var args = type.GetGenericArguments();
                if (args.Length == 1)
                {
                    element = args[0];
                    return true;
                }
            }
            return false;
        }

        private static string FullName(Type type)
        {
            var name = new StringBuilder(type.IsGenericType ? type.Name.Substring(0, type.Name.IndexOf('`')) : type.Name);
            foreach (var arg in type.GetGenericArguments())
            {
                name.Append('_').Append(FullName(arg).Replace('.', '_'));
            }
            return string.IsNullOrEmpty(type.Namespace) ? name.ToString() : type.Namespace + "." + name;
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        internal static List<KeyValuePair<string, PropertyInfo>> Members(Type type)
        {
            var isContract = type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0;
            var members = new List<Tuple<int, string, PropertyInfo>>();
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (property.GetIndexParameters().Length > 0 || !property.CanRead || !property.CanWrite)
                {
                    continue;
                }
                var member = (DataMemberAttribute)property.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault();
                if (isContract ? member == null : !property.GetGetMethod(true).IsPublic)
                {
                    continue;
                }
                var name = member != null && !string.IsNullOrEmpty(member.Name) ? member.Name : property.Name;
                members.Add(Tuple.Create(member?.Order ?? -1, name, property));
            }
            return members.OrderBy(m => m.Item1).ThenBy(m => m.Item2, StringComparer.Ordinal)
                .Select(m => new KeyValuePair<string, PropertyInfo>(m.Item2, m.Item3)).ToList();
        }

        private string Build(Type type, HashSet<Type> building)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return "[\"null\"," + Build(underlying, building) + "]";
            }
            if (type == typeof(bool)) return "\"boolean\"";
            if (type == typeof(int) || type == typeof(short) || type == typeof(ushort) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(char)) return "\"int\"";
            if (type == typeof(uint) || type == typeof(long) || type == typeof(ulong) || type == typeof(DateTime)) return "\"long\"";
            if (type == typeof(float)) return "\"float\"";
            if (type == typeof(double) || type == typeof(decimal)) return "\"double\"";
            if (type == typeof(string)) return "[\"null\",\"string\"]";
            if (type == typeof(byte[])) return "[\"null\",\"bytes\"]";

            string name;
            if (_names.TryGetValue(type, out name))
            {
                // A named type is defined once and referred to by name afterwards.
                return building.Contains(type) || type.IsClass ? "[\"null\"," + Quote(name) + "]" : Quote(name);
            }

            if (type == typeof(Guid))
            {
                _names[type] = "System.Guid";
                return "{\"type\":\"fixed\",\"name\":\"System.Guid\",\"size\":16}";
            }
            if (type.IsEnum)
            {
                name = FullName(type);
                _names[type] = name;
                var symbols = string.Join(",", Enum.GetNames(type).Select(Quote));
                return "{\"type\":\"enum\",\"name\":" + Quote(name) + ",\"symbols\":[" + symbols + "]}";
            }
            Type element;
            if (IsList(type, out element))
            {
                return "[\"null\",{\"type\":\"array\",\"items\":" + Build(element, building) + "}]";
            }

            name = FullName(type);
            _names[type] = name;
            building.Add(type);
            var fields = Members(type).Select(m => "{\"name\":" + Quote(m.Key) + ",\"type\":" + Build(m.Value.PropertyType, building) + "}");
            building.Remove(type);
            var record = "{\"type\":\"record\",\"name\":" + Quote(name) + ",\"fields\":[" + string.Join(",", fields) + "]}";
            return type.IsClass ? "[\"null\"," + record + "]" : record;
        }

        private static Schema Branch(Schema schema, bool isNull)
        {
            var union = schema as UnionSchema;
            if (union == null)
            {
                return schema;
            }
            return union.Schemas.First(s => (s.Tag == Schema.Type.Null) == isNull);
        }

        public object ToAvro(Type type, Schema schema, object value)
        {
            if (value == null)
            {
                return null;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            schema = Branch(schema, false);
            switch (schema.Tag)
            {
                case Schema.Type.Boolean: return (bool)value;
                case Schema.Type.Int: return Convert.ToInt32(value);
                case Schema.Type.Long: return type == typeof(DateTime) ? ((DateTime)value).Ticks : Convert.ToInt64(value);
                case Schema.Type.Float: return Convert.ToSingle(value);
                case Schema.Type.Double: return Convert.ToDouble(value);
                case Schema.Type.String: return (string)value;
                case Schema.Type.Bytes: return (byte[])value;
                case Schema.Type.Fixed: return new GenericFixed((FixedSchema)schema, ((Guid)value).ToByteArray());
                case Schema.Type.Enumeration: return new GenericEnum((EnumSchema)schema, Enum.GetName(type, value));
                case Schema.Type.Array:
                {
                    Type element;
                    IsList(type, out element);
                    var items = ((ArraySchema)schema).ItemSchema;
                    return ((IEnumerable)value).Cast<object>().Select(item => ToAvro(element, items, item)).ToArray();
                }
                case Schema.Type.Record:
                {
                    var recordSchema = (RecordSchema)schema;
                    var record = new GenericRecord(recordSchema);
                    foreach (var member in Members(type))
                    {
                        var field = recordSchema[member.Key];
                        record.Add(member.Key, ToAvro(member.Value.PropertyType, field.Schema, member.Value.GetValue(value)));
                    }
                    return record;
                }
                default:
                    throw new NotSupportedException($"Avro type {schema.Tag} for {type}");
            }
        }

        public object FromAvro(Type type, Schema schema, object datum)
        {
            if (datum == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            schema = Branch(schema, false);
            switch (schema.Tag)
            {
                case Schema.Type.Boolean:
                case Schema.Type.String:
                case Schema.Type.Bytes:
                    return datum;
                case Schema.Type.Int:
                case Schema.Type.Long:
                case Schema.Type.Float:
                case Schema.Type.Double:
                    if (type == typeof(DateTime)) return new DateTime(Convert.ToInt64(datum));
                    return Convert.ChangeType(datum, type);
                case Schema.Type.Fixed: return new Guid(((GenericFixed)datum).Value);
                case Schema.Type.Enumeration: return Enum.Parse(type, ((GenericEnum)datum).Value);
                case Schema.Type.Array:
                {
                    Type element;
                    IsList(type, out element);
                    var items = ((ArraySchema)schema).ItemSchema;
                    var values = ((IEnumerable)datum).Cast<object>().Select(item => FromAvro(element, items, item)).ToList();
                    if (type.IsArray)
                    {
                        var array = Array.CreateInstance(element, values.Count);
                        for (int i = 0; i < values.Count; i++) array.SetValue(values[i], i);
                        return array;
                    }
                    var list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(element) : type);
                    values.ForEach(v => list.Add(v));
                    return list;
                }
                case Schema.Type.Record:
                {
                    var record = (GenericRecord)datum;
                    var instance = Activator.CreateInstance(type, true);
                    foreach (var member in Members(type))
                    {
                        object value;
                        if (record.TryGetValue(member.Key, out value))
                        {
                            var field = ((RecordSchema)schema)[member.Key];
                            member.Value.SetValue(instance, FromAvro(member.Value.PropertyType, field.Schema, value));
                        }
                    }
                    return instance;
                }
                default:
                    throw new NotSupportedException($"Avro type {schema.Tag} for {type}");
            }
        }
    }
}
