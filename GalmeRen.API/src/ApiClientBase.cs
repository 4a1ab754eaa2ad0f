/*
 * Sends one HTTP request to the service and turns the reply into a typed model. SendAsync builds
 * the URL from the base address chosen by InternetProtocol plus the derived class's _UrlPath. It
 * adds the company and service id headers and any session, terminal and extra headers, then
 * borrows a pooled HttpClient from HttpClientManager and hands it back when the call ends.
 * GetResponseModel deserializes the reply as XML; an InvalidOperationException there, or a non-OK
 * login reply, becomes an ApiErrorException carrying the X-FBS error headers and body, and a
 * client timeout becomes a TimeoutException.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories;
using GalmeRen.API.Utils;
using GalmeRen.Exceptions;
using System.Net;
using System.Web;
using System.Xml.Serialization;

namespace GalmeRen.API;

/// <summary>
/// Derived clients supply _UrlPath and call SendAsync; an instance keeps no connection of its own,
/// since every call borrows and returns a pooled HttpClient.
/// </summary>
public abstract class ApiClientBase : IDisposable
{
    private InternetProtocolType _internetProtocol;

    /// <summary>
    /// Stays InternalServerError until a reply reaches GetResponseModel or the error branch of
    /// SendAsync, which overwrite it with the real status of that reply.
    /// </summary>
    internal HttpStatusCode ResponseStatusCode { get; set; } = HttpStatusCode.InternalServerError;

    /// <summary>
    /// Path joined to _BaseUrl by Url; because it starts with a slash it replaces any path already
    /// present in the base address.
    /// </summary>
    protected internal abstract string _UrlPath { get; }
    /// <summary>
    /// WestLine 選択時は IPv6扱いになる。
    /// </summary>
    protected internal virtual string _BaseUrl => UrlUtil.GetBaseUrl(InternetProtocol);
    protected virtual int MAX_RETRY_COUNT => 3;
    public Uri Url { get { return new Uri(new Uri(_BaseUrl), _UrlPath); } }
    public bool IsEnableIPv6 { get; set; }
    public InternetProtocolType InternetProtocol
    {
        get => _internetProtocol;
        // Keeps IsEnableIPv6 in step with the protocol: only IPv6 and WestLine set it true, while
        // IPv4, both AiO types and any other value set it false. A later direct assignment to
        // IsEnableIPv6 is not undone here.
        set
        {
            _internetProtocol = value;
            switch (_internetProtocol)
            {
                case InternetProtocolType.IPv4:
                    this.IsEnableIPv6 = false;
                    break;
                case InternetProtocolType.IPv6:
                    this.IsEnableIPv6 = true;
                    break;
                case InternetProtocolType.WestLine:
                    this.IsEnableIPv6 = true;
                    break;
                case InternetProtocolType.AiO_Network:
                case InternetProtocolType.AiO_Internet:
                    this.IsEnableIPv6 = false;
                    break;
                default:
                    this.IsEnableIPv6 = false;
                    break;
            }
        }
    }

    public ApiClientBase(InternetProtocolType internetProtocol)
    {
        // Goes through the property setter so IsEnableIPv6 is already set when the constructor
        // returns.
        this.InternetProtocol = internetProtocol;
    }

    /// <summary>Sendescをラップし、Globalな情報を予め付与する処理を行う。</summary>
    protected async Task<TResponse> SendAsync<TResponse>(HttpMethod method,
         HttpContent content,
         CommonInjectionModel? injectionModel = null,
         IDictionary<string, string>? queryParams = null,
         IDictionary<string, string>? additionalHeader = null,
         int retryCount = 0,
         double timeout = 0.0d,
         Func<HttpResponseMessage, CancellationToken, Task>? ResponseBodyReader = null,
         /*デフォルト値はHttpClientに依存する*/
         CancellationToken? ct = null)
         where TResponse : class, Models.IHttpResponseHeaders, new()
    {
        UriBuilder uriBuilder = new UriBuilder(this.Url.ToString());
        // Port -1 tells UriBuilder to leave the port out of the string, so the scheme's default
        // port is implied.
        uriBuilder.Port = -1;
        // Given parameters are merged into any query already in the URL; a key present in both
        // takes the given value, and ToString URL-encodes the result.
        if (queryParams is not null)
        {
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            foreach (var q in queryParams)
            {
                query[q.Key] = q.Value;
            }
            uriBuilder.Query = query.ToString();
        }
        string url = uriBuilder.ToString();

        HttpRequestMessage request = new HttpRequestMessage(method, url);
        IApiConst constant = ApiConstFactory.Const;
        // The company and service id headers go on every request, with values taken from the
        // active IApiConst.
        request.Headers.Add(constant.HEADER_X_FBS_COMPANY_ID, constant.COMPANY_ID);
        request.Headers.Add(constant.HEADER_X_FBS_SERVICE_ID, constant.SERVICE_ID);

        // Session and terminal auth ids are sent only when non-blank, so a call made without an
        // injection model, as login does, carries neither.
        if (injectionModel != null)
        {
            if (!string.IsNullOrWhiteSpace(injectionModel.SessionId))
            {
                request.Headers.Add(constant.HEADER_X_FBS_SESSION_ID, injectionModel.SessionId);
            }
            if (!string.IsNullOrWhiteSpace(injectionModel.TerminalAuthId))
            {
                request.Headers.Add(constant.HEADER_X_FBS_TERMINAL_AUTH_ID, injectionModel.TerminalAuthId);
            }
        }
        // Extra headers are added last with Headers.Add, after the fixed ones.
        if (additionalHeader is not null)
        {
            foreach (KeyValuePair<string, string> d in additionalHeader)
            {
                request.Headers.Add(d.Key, d.Value);
            }
        }

        // A null token means the caller cannot cancel the call; only the client timeout can end it
        // early.
        CancellationToken cancellationToken = ct ?? CancellationToken.None;
        HttpClient? client = null;
        try
        {
            // A timeout of zero or less makes the manager use its default; the client is shared,
            // so nothing here changes its settings.
            client = HttpClientManager.GetClient(timeout);
            //0以下なら、デフォルトタイムアウトを利用する。
            request.Content = content;
            // HttpClient reports its own timeout as a TaskCanceledException wrapping a
            // TimeoutException; that case is rethrown as TimeoutException, while a cancellation
            // from the token propagates unchanged.
            try
            {
                // Buffers the content once to measure it and sets ContentLength when it is missing
                // or differs, so the request carries the measured length.
                if (request.Content != null)
                {
                    int contentByteLength = (await request.Content.ReadAsByteArrayAsync(cancellationToken)).Length;
                    if (request.Content.Headers.ContentLength == null ||
                       request.Content.Headers.ContentLength != contentByteLength)
                    {
                        request.Content.Headers.ContentLength = contentByteLength;
                    }
                }

                string responseContent = string.Empty;
                HttpResponseMessage response;
                // Without a reader the whole body is read as a string for XML parsing; with a
                // reader the call returns once headers arrive and the reader consumes the stream,
                // leaving responseContent empty.
                if (ResponseBodyReader is null)
                {
                    response = await client.SendAsync(request, cancellationToken);
                    responseContent = await response.Content.ReadAsStringAsync(cancellationToken);
                }
                else
                {
                    response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
                    responseContent = string.Empty;//Bodyはこのメソッド自体が処理するので、これ以降
                                                   //response.Contentにはアクセスしない。
                    await ResponseBodyReader(response, cancellationToken);
                }
                try
                {
                    // For the login path a non-OK status is forced into the error branch, so such
                    // a reply never reaches deserialization.
                    if (this._UrlPath == "/service/fbs/image_auth/login")
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw new InvalidOperationException();
                        }
                    }
                    // XmlSerializer reports parse failures as InvalidOperationException, so a body
                    // that does not deserialize also takes the error branch below, whatever the
                    // status code.
                    TResponse result = GetResponseModel<TResponse>(response, responseContent);
                    return result;
                }
                catch (InvalidOperationException)
                {
                    this.ResponseStatusCode = response.StatusCode;
                    XFBSErrorCode xFbsErrorCode = (XFBSErrorCode)(-1);
                    int xFbsErrorCodeRawCode = -1;
                    string xFbsErrorMessage = string.Empty;
                    string xFbsResponceBody = string.Empty;
                    try
                    {
                        // GetValues throws InvalidOperationException when a header is absent,
                        // which skips the remaining reads. Example: X-FBS-Error-Code 12 gives code
                        // and raw code 12; with the header missing both stay -1 and message and
                        // body stay empty.
                        xFbsErrorCode = (XFBSErrorCode)int.Parse(response.Headers.GetValues("X-FBS-Error-Code").FirstOrDefault() ?? "-1");
                        xFbsErrorCodeRawCode = int.Parse(response.Headers.GetValues("X-FBS-Error-Code").FirstOrDefault() ?? "-1");
                        xFbsErrorMessage = response.Headers.GetValues("X-FBS-Error-String").FirstOrDefault() ?? string.Empty;
                        // A failure reading the body is ignored so the ApiErrorException is still
                        // thrown with what was collected.
                        try { xFbsResponceBody = await response.Content.ReadAsStringAsync(); } catch { }
                    }
                    catch (InvalidOperationException) { }
                    // Carries the final URL including the merged query, both sets of headers and
                    // the error values gathered above.
                    throw new ApiErrorException(url, response.StatusCode, xFbsErrorCode,
                        xFbsErrorCodeRawCode, xFbsErrorMessage, false,
                        request.Headers, response.Headers, xFbsResponceBody);
                }
            }
            catch (TaskCanceledException ex) when (ex.InnerException is TimeoutException)
            {
                // ここで例外を捕捉
                throw new TimeoutException("接続タイムアウトが発生しました。", ex);
            }
            catch (TaskCanceledException)
            {
                // ユーザーによるキャンセル
                throw;
            }
        }
        finally
        {
            if (client != null)
            {
                // Runs on success, error and cancellation alike, so the pooled client's reference
                // count always drops back.
                HttpClientManager.ReleaseClient(client);
            }
        }
    }

    protected internal virtual TResponse GetResponseModel<TResponse>(HttpResponseMessage response, string responseContent)
        where TResponse : class, Models.IHttpResponseHeaders, new()
    {
        TResponse? result = null;
        // An OK reply with a blank body, which includes every OK call that used a
        // ResponseBodyReader, yields a fresh TResponse carrying only the headers.
        if (response.StatusCode == HttpStatusCode.OK && string.IsNullOrWhiteSpace(responseContent))
        {
            result = new TResponse();
            result.ResponseHeaders = response.Headers;
            this.ResponseStatusCode = response.StatusCode;
            return result;
        }
        else
        {
            using (StringReader sr = new StringReader(responseContent))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(TResponse));
                System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(sr);

                // Any other reply, non-OK ones included, is parsed as XML into TResponse; an empty
                // or malformed body throws, which SendAsync turns into ApiErrorException.
                result = (TResponse)xmlSerializer.Deserialize(xmlReader)!;
                result.ResponseHeaders = response.Headers;
                this.ResponseStatusCode = response.StatusCode;
                return result;
            }
        }
    }

    /// <summary>
    /// Holds nothing to release; derived clients can still be used in using blocks.
    /// </summary>
    public void Dispose()
    {
    }
}
