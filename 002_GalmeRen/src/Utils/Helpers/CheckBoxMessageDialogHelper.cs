using GalmeRen.Core.Attributes;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using MessagePack;
using Prism.Services.Dialogs;
using System.IO;

namespace GalmeRen.Utils.Helpers;

/// <summary>
/// 「次回から表示しない」チェック付きの確認ダイアログ（MoveWarningConfirmDialogView）を開き、
/// チェックの状態をアカウントごとの設定ファイル（DontShowNextTime の StringValue）に保存する
/// </summary>
public class CheckBoxMessageDialogHelper
{
    private readonly string settingFilePath;

    public CheckBoxMessageDialogHelper(GalmeRen.Utils.Helpers.DontShowNextTime kind, MessagesForUsers message, string accountId)
    {
        // 保存先は 基本フォルダ / 法人コード / アカウントID（オプション画面の設定リセットが削除する場所）
        settingFilePath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), accountId ?? string.Empty, kind.GetStringValue());
        MessageForDisplay = message.GenerateMessage();
    }

    /// <summary>
    /// ダイアログに表示するメッセージ
    /// </summary>
    public string MessageForDisplay { get; }

    /// <summary>
    /// 次回から表示しない設定か（設定ファイルが無い、読めない場合は表示する）
    /// </summary>
    public bool DontShowNextTime
    {
        get
        {
            try
            {
                return File.Exists(settingFilePath) && MessagePackSerializer.Deserialize<bool>(File.ReadAllBytes(settingFilePath));
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex);
                return false;
            }
        }
    }

    /// <summary>
    /// 次回から表示しない設定を保存する
    /// </summary>
    public void SetDoNotShowNextTime()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(settingFilePath)!);
        File.WriteAllBytes(settingFilePath, MessagePackSerializer.Serialize(true));
    }

    /// <summary>
    /// 確認ダイアログを開く（モーダル）
    /// </summary>
    public void ShowDialog(IDialogService dialogService, Action<IDialogResult> callback)
    {
        var parameters = new DialogParameters { { "DoNotShowNextTimeParam", this } };
        dialogService.ShowDialog("MoveWarningConfirmDialogView", parameters, callback);
    }
}
