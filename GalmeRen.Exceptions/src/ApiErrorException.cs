/*
 * Wraps a failed HTTP call in an exception. The constructor stores the URL, status, error code
 * fields, timeout flag, headers and body. It also folds most of them into the message that
 * GalmeRenAppException prefixes with the caller's location.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace GalmeRen.Exceptions;

public class ApiErrorException : GalmeRenAppException
{
    /// <summary>
    /// The caller attributes are forwarded, so the recorded file, member and line are those of the
    /// code creating this exception. requestHeaders.ToString() runs while the base message is
    /// built, so a null requestHeaders throws NullReferenceException before any property is set.
    /// Response headers and the body go only into properties, not into the message. A 404 status
    /// appears in the message as 'NotFound(404)'.
    /// </summary>
    public ApiErrorException(
        string url,
        HttpStatusCode statusCode,
        XFBSErrorCode xFBSErrorCode,
        int xFBSErrorCodeRawCode,
        string xFBSErrorMessage,
        bool isTimedOut,
        HttpRequestHeaders requestHeaders,
        HttpResponseHeaders responseHeaders,
        string message = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerMemberName] string callerMemberName = "",
        [CallerLineNumber] int callerLineNumber = 0,
        string responceBody = ""
    ) : base(
        $"Url: {url} / HttpStatusCode: {statusCode}({(int)statusCode}) / RequestHeader:{requestHeaders.ToString()} / X-FBS-Error-Code: {xFBSErrorCode}({xFBSErrorCodeRawCode}) / X-FBS-Error-Message: {xFBSErrorMessage} / isTimedOut: {isTimedOut} / {message}",
        callerFilePath,
        callerMemberName,
        callerLineNumber
     )
    {
        _url = url;
        StatusCode = statusCode;
        XFBSErrorCode = xFBSErrorCode;
        XFBSErrorCodeRawCode = xFBSErrorCodeRawCode;
        XFBSErrorMessage = xFBSErrorMessage;
        IsTimedOut = isTimedOut;
        RequestHeaders = requestHeaders;
        ResponseHeaders = responseHeaders;
        ResponseBody = responceBody;
    }

    public HttpStatusCode StatusCode { get; private set; }
    public XFBSErrorCode XFBSErrorCode { get; private set; }
    public int XFBSErrorCodeRawCode { get; private set; }
    public string XFBSErrorMessage { get; private set; }
    public bool IsTimedOut { get; private set; }
    public HttpRequestHeaders RequestHeaders { get; private set; }
    public HttpResponseHeaders ResponseHeaders { get; private set; }
    public string ResponseBody { get; private set; }

    /// <summary>
    /// No property exposes _url; GetFetchPath below is the only way to read it back.
    /// </summary>
    private readonly string _url;

    /// <summary>
    /// Returns the URL of the failed call.
    /// </summary>
    public string GetFetchPath() => _url;
}
