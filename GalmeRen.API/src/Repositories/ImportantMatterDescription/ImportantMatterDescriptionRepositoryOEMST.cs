/*
 * Builds the OEM attention and user-policy page paths. Each call stores the caller's enterprise
 * code, then reads a path property that embeds it.
 */
using GalmeRen.Exceptions;

namespace GalmeRen.API.Repositories.ImportantMatterDescription;

public class ImportantMatterDescriptionRepositoryOEMST : ImportantMatterDescriptionRepositoryBase
{
    /// <summary>
    /// Holds the code from the latest Get call. The path properties read it, so they only carry a
    /// code after one of those calls.
    /// </summary>
    internal string _OemEnterpriseCode { get; set; }

    protected internal override string _AttentionUrlPath { get => "/etc/oem/" + _OemEnterpriseCode + "/lv_protool/attention.html"; }
    protected internal override string _UserpolicyUrlPath { get => "/etc/oem/" + _OemEnterpriseCode + "/lv_protool/userpolicy.html"; }

    /// <summary>
    /// Throws GalmeRenAppException for null, empty or whitespace codes. For "ABC" it returns
    /// "/etc/oem/ABC/lv_protool/attention.html".
    /// </summary>
    public override string GetAttentionUrlPath(string enterpriseCode = "")
    {
        if (string.IsNullOrWhiteSpace(enterpriseCode))
        {
            throw new GalmeRenAppException("呼び出しには事業者コードが必須です。");
        }
        _OemEnterpriseCode = enterpriseCode;
        return _AttentionUrlPath;
    }
    public override string GetUserpolicyUrlPath(string enterpriseCode = "")
    {
        if (string.IsNullOrWhiteSpace(enterpriseCode))
        {
            throw new GalmeRenAppException("呼び出しには事業者コードが必須です。");
        }
        // For "ABC" this returns "/etc/oem/ABC/lv_protool/userpolicy.html"; blank input throws
        // before the stored code changes.
        _OemEnterpriseCode = enterpriseCode;
        return _UserpolicyUrlPath;
    }
}
