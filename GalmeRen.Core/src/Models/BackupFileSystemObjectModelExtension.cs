/*
 * Extension methods for BackupFileSystemObjectModel. One refreshes the model's timestamp, size,
 * hidden flag and read-permission flag from the file or folder at ObjectFullPath. The other
 * computes that path relative to a base folder using Uri arithmetic and returns it with backslash
 * separators.
 */
using GalmeRen.Core.Extensions;
using System;
using System.IO;
using GalmeRen.Core.Utils;

namespace GalmeRen.Core.Models;

public static class BackupFileSystemObjectModelExtension
{
    /// <summary>
    /// ファイルシステムオブジェクトの情報でプロパティを更新
    /// </summary>
    public static void UpdateObjectAttribute(this BackupFileSystemObjectModel model)
    {
       try
       {
           if (model.IsFolder)
           {
               // FileSize is left untouched for folders because DirectoryInfo has no length.
               var dirInfo = new DirectoryInfo(model.ObjectFullPath);
               model.LastUpdatedAt = dirInfo.LastWriteTime;
               model.IsHidden = dirInfo.IsHidden();
               model.IsNoAuthority = !dirInfo.HasReadPermission();
           }
           else
           {
               var fileInfo = new FileInfo(model.ObjectFullPath);
               model.LastUpdatedAt = fileInfo.LastWriteTime;
               model.FileSize = fileInfo.Length;
               model.IsHidden = fileInfo.IsHidden();
               model.IsNoAuthority = !fileInfo.HasReadPermission();
           }
       }
       catch (UnauthorizedAccessException ex)
       {
           // Access denial is logged and rethrown, so the caller still sees it; other exceptions
           // propagate without logging.
           LogSingleton.Instance.Error(ex);
           throw;
       }
    }

    /// <summary>
    /// アップロードソースの相対パスを取得
    /// </summary>
    /// <param name="basePath">基準となるフォルダのパス</param>
    /// <returns>基準フォルダからの相対パス</returns>
    public static string GetRelativePath(this BackupFileSystemObjectModel model,string basePath)
    {
        var targetPath = model.ObjectFullPath;

        // 特殊文字のエスケープ処理（特に '%' のエスケープを正しく処理）
        basePath = basePath.Replace("%", "%25"); // '%' を '%25' に変換
        targetPath = targetPath.Replace("%", "%25");
        
        // Uriを使って相対パスを取得
        Uri baseUri = new Uri(basePath);
        Uri targetUri = new Uri(targetPath);
        // The base needs a trailing separator: with "C:\data\" the target "C:\data\a b\x.txt"
        // gives "a%20b/x.txt", while "C:\data" gives "data/a%20b/x.txt".
        Uri relativeUri = baseUri.MakeRelativeUri(targetUri);
        
        string resultPath = relativeUri.ToString();
        
        // URIエンコードされた文字（%など）をデコードして片付ける
        resultPath = Uri.UnescapeDataString(resultPath);

        // %25 を % に戻す
        resultPath = resultPath.Replace("%25","%");
        
        // / を \ に変換
        resultPath = resultPath.Replace('/', '\\');

        // For the example above, the result is "a b\x.txt".
        return resultPath;
    }
}
