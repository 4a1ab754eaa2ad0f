/*
 * Describes the constants the API clients read through ApiConstFactory.Const. Implementers supply
 * the base URL for each protocol type and the company, service and user agent values, while header
 * names, content types and size limits come as default members shared by every implementer.
 */
namespace GalmeRen.API;

public interface IApiConst
{
    string BASE_URL_IPv4 { get; }
    string BASE_URL_IPv6 { get; }
    string BASE_URL_AiO_Network { get; }
    string BASE_URL_AiO_Internet { get; }
    string BASE_URL_WestLine { get; }
    string COMPANY_ID { get; }
    string SERVICE_ID { get; }
    string USER_AGENT { get; }
    public string BOUNDARY
    {
        get => $"----------ThIs_Is_tHe_bouNdaRY";
    }
    public string HEADER_X_FBS_COMPANY_ID
    {
        get => $"X-FBS-Company-id";
    }
    public string HEADER_X_FBS_SERVICE_ID
    {
        get => $"X-FBS-Service-id";
    }
    public string HEADER_X_FBS_SESSION_ID
    {
        get => $"X-FBS-Session-id";
    }
    public string HEADER_X_FBS_TERMINAL_AUTH_ID
    {
        get => $"X-FBS-Terminal-auth-id";
    }
    public string HEADER_X_FBS_FILE_OFFSET
    {
        get => $"X-FBS-File-Offset";
    }
    public string HEADER_X_FBS_FILE_SIZE
    {
        get => $"X-FBS-File-Size";
    }
    public string HEADER_X_FBS_AUTO_BACKUP_ID
    {
        get => $"X-FBS-Autobackup-id";
    }
    public string HEADER_X_FBS_AUTO_FILEPART_SIZE
    {
        get => $"X-FBS-Filepart-Size";
    }
    public string HEADER_X_FBS_RESULT_COUNT
    {
        get => $"X-FBS-Result-Count";
    }
    public string HEADER_X_FBS_RESULT_ALL_COUNT
    {
        get => $"X-FBS-Result-All-Count";
    }
    public string HEADER_CONTENT_TYPE
    {
        get => $"content-type";
    }
    public string CONTENT_TYPE_JSON
    {
        get => $"application/json";
    }
    public string CONTENT_TYPE_URLENCODED
    {
        get => $"application/x-www-form-urlencoded";
    }
    public string CONTENT_TYPE_MULTIPART
    {
        // Embeds BOUNDARY, so a multipart body built against this content type must use the same
        // separator string.
        get => $"multipart/form-data; boundary={this.BOUNDARY}";
    }
    public string CONTENT_TYPE_TEXT
    {
        get => $"text/plain";
    }
    public int FILE_UPLOAD_PART_UNIT_BYTES
    {
        // One MiB times 100, that is 104,857,600 bytes.
        get => (0x1 << 20) * 100;
    }

    public int FILE_PART_UNIT_BYTES_SMALL
    {
        // Addition binds tighter than shift, so this evaluates as 1 << 21, which is 2,097,152
        // bytes.
        get => 0x1 << 20 + 1;
    }

    /// <summary>
    /// 1 &lt;&lt; 8, that is 256 characters.
    /// </summary>
    public int MAIL_ADDRESS_CHARACTER_LIMIT { get => (1 << 8); }
}
