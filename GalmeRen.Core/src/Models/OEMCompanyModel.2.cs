/*
 * Pairs a service code with a service id; MessagePack writes only OemCompanyCode, under that name,
 * so ServiceId is null after deserialization.
 */
using GalmeRen.Core.Commanders;
using MessagePack;

namespace GalmeRen.Core.Models;

/// <summary>
/// 会社設定モデル用のサービスコード参照クラス
/// </summary>
[MessagePackObject]
public class OEMCompanyModel : ICopyable, ICopyable<OEMCompanyModel>
{
    /// <summary>
    /// サービスコード
    /// </summary>
    [Key(nameof(OemCompanyCode))]
    public string OemCompanyCode { get; set; }
    /// <summary>
    /// サービスID
    /// </summary>
    [IgnoreMember]
    public string ServiceId { get; set; }

    /// <summary>
    /// Unlike serialization, copying carries ServiceId across too.
    /// </summary>
    public void Copy(OEMCompanyModel from)
    {
        ServiceId = from.ServiceId;
        OemCompanyCode = from.OemCompanyCode;
    }

    public void Copy(object from)
    {
        if (from is not OEMCompanyModel otherObj) throw new InvalidCastException();
        Copy(otherObj);
    }
}
