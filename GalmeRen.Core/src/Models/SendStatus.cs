/*
 * None is the value 0, the default for a field of this type, apart from success and failure.
 */
namespace GalmeRen.Core.Models;

//リストア/バックアップのメール送信の成否を表わします
public enum SendStatus
{
    None,
    Success,
    Failed
}
