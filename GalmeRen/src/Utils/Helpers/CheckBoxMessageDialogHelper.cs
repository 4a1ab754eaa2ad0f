using GalmeRen.Core.Attributes;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Exceptions;
using MessagePack;
using Prism.Services.Dialogs;

namespace GalmeRen.Utils.Helpers;

/// <summary>
/// 「次回から表示しない」付きの確認ダイアログ。選択はアカウントごとに DontShowNextTime の名前のファイルへ保存する
/// </summary>
public class CheckBoxMessageDialogHelper
{
    private readonly DontShowNextTimeSettingRepository _repository;
    private readonly string _accountId;

    public CheckBoxMessageDialogHelper(DontShowNextTime kind, MessagesForUsers message, string accountId)
    {
        _repository = new DontShowNextTimeSettingRepository(kind.GetStringValue());
        _accountId = accountId;
        MessageForDisplay = message.GenerateMessage();
        try
        {
            DontShowNextTime = _repository.LoadDefault(accountId).DontShowNextTime;
        }
        catch (FileNotExistException)
        {
            DontShowNextTime = false;
        }
    }

    /// <summary>
    /// 次回から表示しないが選ばれているか
    /// </summary>
    public bool DontShowNextTime { get; private set; }

    /// <summary>
    /// ダイアログに出すメッセージ
    /// </summary>
    public string MessageForDisplay { get; }

    /// <summary>
    /// 確認ダイアログ (MoveWarningConfirmDialogView) をモーダルで開く
    /// </summary>
    public void ShowDialog(IDialogService dialogService, Action<IDialogResult> callback)
    {
        var parameters = new DialogParameters { { "DoNotShowNextTimeParam", this } };
        dialogService.ShowDialog("MoveWarningConfirmDialogView", parameters, callback);
    }

    /// <summary>
    /// 次回から表示しないを保存する
    /// </summary>
    public void SetDoNotShowNextTime()
    {
        DontShowNextTime = true;
        _repository.SaveDefault(new DontShowNextTimeSettingModel { DontShowNextTime = true }, _accountId);
    }
}

/// <summary>
/// 「次回から表示しない」の設定
/// </summary>
[MessagePackObject]
public class DontShowNextTimeSettingModel : ICopyable<DontShowNextTimeSettingModel>
{
    [Key(nameof(DontShowNextTime))]
    public bool DontShowNextTime { get; set; }

    public void Copy(DontShowNextTimeSettingModel from) => DontShowNextTime = from.DontShowNextTime;
}

internal class DontShowNextTimeSettingRepository(string fileName) : SettingFileRepositoryBase<DontShowNextTimeSettingModel>
{
    protected override string _FileName => fileName;
}
