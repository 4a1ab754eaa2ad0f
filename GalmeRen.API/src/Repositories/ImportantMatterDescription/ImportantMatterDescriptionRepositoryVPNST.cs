/*
 * Supplies the VPN product's attention and user-policy page paths, both fixed under
 * /etc/LV_VPN_PRO_tool. The enterprise code argument is accepted for the shared signature but
 * never read.
 */
namespace GalmeRen.API.Repositories.ImportantMatterDescription;

public class ImportantMatterDescriptionRepositoryVPNST : ImportantMatterDescriptionRepositoryBase
{
    protected internal override string _AttentionUrlPath { get; } = "/etc/LV_VPN_PRO_tool/attention.html";
    protected internal override string _UserpolicyUrlPath { get; } = "/etc/LV_VPN_PRO_tool/userpolicy.html";

    public override string GetAttentionUrlPath(string enterpriseCode = "")
    {
        return _AttentionUrlPath;
    }

    public override string GetUserpolicyUrlPath(string enterpriseCode = "")
    {
        return _UserpolicyUrlPath;
    }
}
