// Stand-in for WebApiContrib.Formatting.ProtoBufFormatter (WebApiContrib.Formatting.ProtoBuf, not
// served by the registry): reads and writes application/x-protobuf bodies with protobuf-net, for
// the service's Web API and for the UI's HttpClient calls.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ProtoBuf.Meta;

namespace WebApiContrib.Formatting
{
    public class ProtoBufFormatter : MediaTypeFormatter
    {
        private static readonly MediaTypeHeaderValue _mediaType = new MediaTypeHeaderValue("application/x-protobuf");
        private static readonly Lazy<RuntimeTypeModel> _model = new Lazy<RuntimeTypeModel>(CreateTypeModel);

        public ProtoBufFormatter()
        {
            SupportedMediaTypes.Add(_mediaType);
        }

        /// <summary>
        /// One model for every formatter, so a type's layout is worked out once. Zero values are
        /// written like any other, so a reader sees them even where the type's default differs.
        /// </summary>
        public static RuntimeTypeModel Model => _model.Value;

        public override bool CanReadType(Type type)
        {
            return CanSerialize(type);
        }

        public override bool CanWriteType(Type type)
        {
            return CanSerialize(type);
        }

        public override Task<object> ReadFromStreamAsync(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            var completion = new TaskCompletionSource<object>();
            try
            {
                completion.SetResult(Model.Deserialize(readStream, null, type));
            }
            catch (Exception ex)
            {
                completion.SetException(ex);
            }
            return completion.Task;
        }

        public override Task WriteToStreamAsync(Type type, object value, Stream writeStream, HttpContent content, TransportContext transportContext)
        {
            var completion = new TaskCompletionSource<object>();
            try
            {
                if (value != null)
                    Model.Serialize(writeStream, value);
                completion.SetResult(null);
            }
            catch (Exception ex)
            {
                completion.SetException(ex);
            }
            return completion.Task;
        }

        private static RuntimeTypeModel CreateTypeModel()
        {
            RuntimeTypeModel model = RuntimeTypeModel.Create();
            model.UseImplicitZeroDefaults = false;
            return model;
        }

        private static bool CanSerialize(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            try
            {
                return Model.CanSerialize(type);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
