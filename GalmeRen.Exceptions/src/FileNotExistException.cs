/*
 * Application exception that carries the path of the missing file in FilePath, alongside its
 * message.
 */
namespace GalmeRen.Exceptions;

/// <summary>
/// 設定ファイルなど、読み込み対象のファイルが存在しないときに投げる。
/// </summary>
public class FileNotExistException : GalmeRenAppException
{
    public FileNotExistException(string filePath, string message) : base(message)
    {
        FilePath = filePath;
    }

    public string FilePath { get; private set; }
}
