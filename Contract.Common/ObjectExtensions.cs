using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

// In namespace System: the contract files call .Copy() with only `using System;` in scope
// (e.g. 071 Contract.MacroLib, 082 Contract.MappingsLib), and every caller imports System.
namespace System
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A deep copy through binary serialization: every field, private ones included, is copied,
        /// so every type in the graph must be [Serializable]. A null source gives null.
        /// </summary>
        public static T Copy<T>(this T source)
        {
            if (ReferenceEquals(source, null))
                return default(T);

            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
