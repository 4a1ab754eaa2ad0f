/*
 * Stores one port number, serialized by MessagePack under the string key "Port"; the untyped Copy
 * checks the type and forwards to the typed one.
 */
using MessagePack;

namespace GalmeRen.Core.Models;

/// <summary>
/// gRPC の設定情報を格納するモデルクラス
/// </summary>
[MessagePackObject]
public record GrpcSettingModel : ICopyable, ICopyable<GrpcSettingModel>
{
    [Key(nameof(Port))]
    public int Port { get; set; }

    public void Copy(object from)
    {
        if (from is not GrpcSettingModel otherObj) throw new InvalidCastException();
        Copy(otherObj);
    }

    public void Copy(GrpcSettingModel from)
    {
        Port = from.Port;
    }
}
