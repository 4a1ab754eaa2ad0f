/*
 * Holds two GET clients whose path is whatever the caller puts in UrlPath. CommonHttpClient skips
 * deserialization: it overrides GetResponseModel to wrap the raw body text and the response
 * headers in an UnApiResponseModel. DownloadlImageFileClient passes its own body reader. On a 200
 * response that reader stores the payload on the client as a byte array and a MemoryStream, while
 * the returned model stays empty.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.UnApi;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace GalmeRen.API.Repositories.UnApi
{
    public class CommonHttpRepository : IRepository<CommonHttpClient>
    {
        /// <summary>
        /// Each call builds a new client, so a UrlPath set on one client never carries over to
        /// another.
        /// </summary>
        public CommonHttpClient GetClient(InternetProtocolType internetProtocol) => new CommonHttpClient(internetProtocol);
    }

    /// <summary>
    /// 任意のパスからGETレスポンスを取得するのに使用する。
    /// このクラスは入出力の型は決まっているが、URLは外部から指定できるように設計されている。
    /// </summary>
    public class CommonHttpClient : ApiClientBase
    {

        /// <summary>
        /// URLパスを指定する。
        /// 前提として、ベースURLは変更できず、パス以下のみ扱う。
        /// </summary>
        protected internal override string _UrlPath { get => UrlPath; }

        /// <summary>
        /// _UrlPath returns this value unchanged, so it must be set before GetAsync.
        /// </summary>
        public string UrlPath { get; set; }

        public CommonHttpClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        /// <summary>
        /// GET入出力のHTTPリクエストを送る。
        /// 引数はなし。
        /// 出力はレスポンスのボディを読み取ったUnApiResponseModel形式。
        /// </summary>
        /// <returns></returns>
        public async Task<UnApiResponseModel?> GetAsync()
        {
            // The GET carries an empty text body and no injection model.
            var content = new StringContent("", Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_TEXT);

            return await SendAsync<UnApiResponseModel>(HttpMethod.Get, content);
        }

        /// <summary>
        /// レスポンスを受け取る際に使われるオーバーライドメソッド。
        /// シリアライズは行わず、受け取ったレスポンスをUnApiResponseModelへ格納する。
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="response"></param>
        /// <param name="responseContent"></param>
        /// <returns></returns>
        protected internal override TResponse? GetResponseModel<TResponse>(HttpResponseMessage response, string responseContent) where TResponse : class
        {
            // Replaces the base deserialization. The cast yields a model only when TResponse is
            // UnApiResponseModel or a type it derives from; otherwise "as" returns null.
            var result = new UnApiResponseModel();
            result.Body = responseContent;
            // Only response.Headers is kept. Content headers such as Content-Type sit on
            // response.Content.Headers and are not stored.
            result.ResponseHeaders = response.Headers;
            return result as TResponse;
        }
    }

    public class DownloadImageFileRepository : IRepository<DownloadlImageFileClient>
    {
        public DownloadlImageFileClient GetClient(InternetProtocolType internetProtocol) => new DownloadlImageFileClient(internetProtocol);
    }

    /// <summary>
    /// 画像ファイルをGETで取得する。
    /// 引数はなし。
    /// 出力はストリームをbyte配列にしたもの。
    /// </summary>
    public class DownloadlImageFileClient : ApiClientBase
    {

        /// <summary>
        /// URLパスを指定する。
        /// 前提として、ベースURLは変更できず、パス以下のみ扱う。
        /// </summary>
        protected internal override string _UrlPath { get => UrlPath; }
        /// <summary>
        /// Used as the whole request path on each send, so set it before GetAsync.
        /// </summary>
        public string UrlPath { get; set; }

        /// <summary>
        /// レスポンスをbyte配列で受け取る際のストレージとして使用
        /// ただしストリーム型が優先される
        /// </summary>
        public byte[] ByteImage { get; set; }
        /// <summary>
        /// レスポンスをストリームで受け取る際のストレージとして使用
        /// こちらを優先する(Androidのせいで)
        /// </summary>
        public MemoryStream MemoryStream { get; set; }

        public DownloadlImageFileClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<EmptyBodyResponseModel?> GetAsync(CommonInjectionModel injectionModel)
        {

            // The returned model holds no image. ResponseBodyReaderMethod fills ByteImage and
            // MemoryStream on this client, and the caller reads them afterwards.
            return await SendAsync<EmptyBodyResponseModel>(HttpMethod.Get, null, injectionModel, ResponseBodyReader: ResponseBodyReaderMethod);
           
        }

        /// <summary>
        /// レスポンスボディの読み取りをオーバーライドする。
        /// オーバーライドできるのはここと内容読み取りなので一番自由度が高い。
        /// </summary>
        /// <param name="response"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public async Task ResponseBodyReaderMethod(HttpResponseMessage response, CancellationToken cancelToken)
        {
            // Any other status leaves both properties as an earlier call left them.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Cleared first so that, if the read throws, no image from an earlier call
                // remains.
                ByteImage = null;
                MemoryStream = null;

                // バイト配列にする。ただしストリームにした時と同時の保持はメモリを結構使うため注意。
                ByteImage = await response.Content.ReadAsByteArrayAsync(cancelToken);
                
                // The stream wraps the same array without copying it, so both properties share one
                // buffer, and the stream starts at position 0.
                if(ByteImage != null)
                {
                    // ストリームにして返す
                    MemoryStream = new MemoryStream(ByteImage);
                }
            }
        }
      
    }

}
