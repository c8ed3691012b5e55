/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, using UTF-8 in both
 * directions. The HTTP clients here call JsonDeserialize on response bodies.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.Common
{
    public class JsonHelper
    {
        /// <summary>
        /// Serializes an object to Json format.
        /// </summary>
        public string JsonSerializer<T>(T t)
        {
            // The serializer is built for the static type T, so T's contract decides the JSON
            // shape.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            ser.WriteObject(ms, t);
            // ToArray copies only the bytes written, not the stream's unused capacity.
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }

        /// <summary>
        /// Deserialize a Json to C# Object
        /// </summary>
        public T JsonDeserialize<T>(string jsonString)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            // Malformed or mismatched JSON throws from ReadObject; the HTTP clients catch it and
            // return null.
            return (T)ser.ReadObject(ms);
        }
    }
}
