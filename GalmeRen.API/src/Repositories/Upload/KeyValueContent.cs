/*
 * Provides a multipart form field whose Content-Disposition names the key and whose body is the
 * value's UTF-8 bytes, with a null value sent as empty. TryComputeLength reports the exact byte
 * count, so the length is known before the body is written.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace GalmeRen.API.Repositories.Upload
{
    internal class KeyValueContent : HttpContent
    {

        private string _key;
        private string? _value;
        private string _KeyValue => (_value ?? "");

        public KeyValueContent(string key, string? value)
        {
            _key = key;
            _value = value;

            this.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = _key,
            };
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext? context)
        {
            var keyValueString = _KeyValue;
            var byteArray = Encoding.UTF8.GetBytes(keyValueString);
            await stream.WriteAsync(byteArray);
        }

        protected override bool TryComputeLength(out long length)
        {
            // Counts bytes, not characters; e.g. "日本" is 2 characters but 6 bytes.
            length = Encoding.UTF8.GetByteCount(_KeyValue);
            return true;
        }
    }

}
