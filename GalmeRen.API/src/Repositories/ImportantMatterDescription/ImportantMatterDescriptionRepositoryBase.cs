/*
 * Base for the per-product agreement repositories. Every variant returns the same client type, and
 * each subclass supplies its own attention and user-policy page paths.
 */
namespace GalmeRen.API.Repositories.ImportantMatterDescription;

/// <summary>
/// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
/// REST API呼び出しの後処理
/// </summary>
public abstract class ImportantMatterDescriptionRepositoryBase : IRepository<ImportantMatterDescriptionClient>
{
    protected internal abstract string _AttentionUrlPath { get; }
    protected internal abstract string _UserpolicyUrlPath { get; }

    public ImportantMatterDescriptionClient GetClient(InternetProtocolType internetProtocol) => 
        new(internetProtocol);
    /// <summary>
    /// Some variants ignore the enterprise code; the OEM variant requires it.
    /// </summary>
    public abstract string GetAttentionUrlPath(string enterpriseCode = "");
    public abstract string GetUserpolicyUrlPath(string enterpriseCode = "");
}
