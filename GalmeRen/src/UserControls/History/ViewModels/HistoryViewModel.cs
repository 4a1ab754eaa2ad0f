/*
 * Backs the history screen: it fills the header with the user's display name and authentication
 * type, navigates back to the main menu, and decides whether a help guide link is shown and where
 * it points. The help link is resolved from the company settings file, and in OEM mode from the
 * OEM company file first. This happens when HelpGuide is subscribed in the constructor and again
 * on each hourly timer tick. Both paths store the result in toolGuidePDFLink, which the hyperlink
 * command later opens. Header values are copied from the injected CommonInjectionModel on each
 * navigation to the view.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Const;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using System;
using System.Diagnostics;
using System.Windows.Threading;
using Unity;

namespace GalmeRen.UserControls.History.ViewModels
{
  // HistoryView
  public class HistoryViewModel : BindableBase, IDisposable, INavigationAware
  {
    // 依存性注入対象フィールド
    [Dependency]
    public IRegionManager RegionManager
    {
      // Unity sets this by property injection after construction, so it is null inside the
      // constructor; only the back button handler reads it.
      get; set;
    }

    /// <summary>
    /// Also injected after construction; OnNavigatedTo reads it to fill the header properties.
    /// </summary>
    [Dependency]
    public CommonInjectionModel InjectionModel { get; set; }

    // プロパティ
    // ヘルプ（ご利用ガイド）のリンク
    public string toolGuidePDFLink;

    // アプリケーションモード
    public ReactiveProperty<AppMode> AppMode => new ReactiveProperty<AppMode>(CoreConstFactory.Const.APP_MODE);

    // メニュー部のUserName
    public ReactiveProperty<string> HeaderUserName { get; } = new ReactiveProperty<string>();

    // メニュー部の認証区分
    public ReactiveProperty<AuthenticationType> HeaderAuthType { get; } = new ReactiveProperty<AuthenticationType>();

    // 戻るボタン
    public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

    // 強制的にログ出力
    private bool _isForcedOutputLog = true;

    // ヘルプ文字列
    public ReactiveProperty<string> HelpGuide { get; } = new ReactiveProperty<string>();

    // ヘルプ（ご利用ガイド）のハイパーリンク
    public ReactiveCommand HelpGuideHyperLinkCommand { get; } = new ReactiveCommand();

    // 1時間毎の判定
    private readonly TimeSpan _TIMER_INTERVAL_HOURLY = new TimeSpan(1, 0, 0);

    // コンストラクタ
    public HistoryViewModel()
    {
      // ヘルプ出力
      this.HelpGuide.Subscribe(_ => _HelpLink());

      // 戻るボタン押下処理
      this.OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());

      // ヘルプ（ご利用ガイド）押下処理
      this.HelpGuideHyperLinkCommand.Subscribe(_ => _HelpGuideHyperLinkAction());

      // 1時間毎のヘルプ出力判定
      var timer = new DispatcherTimer();
      // The DispatcherTimer ticks on the dispatcher of the thread that built the view model, so
      // the handler can set bound ReactiveProperty values directly. The first tick comes one hour
      // after construction; the initial lookup comes from the HelpGuide subscription above, which
      // by ReactiveProperty's default raises the current value on subscribe.
      timer.Interval = _TIMER_INTERVAL_HOURLY;
      // Each tick reruns the settings lookup, so a guide link written into the settings file after
      // start-up appears within an hour without reopening the view.
      timer.Tick += _UpdateHelpLinkAction;
      timer.Start();
    }

    /// <summary>
    /// 戻るボタン処理
    /// </summary>
    private void _OnClickBackButtonAction()
    {
      // Prism resolves both names against the regions and views registered with the region
      // manager.
      RegionManager.RequestNavigate("ContentRegion", "MainMenuView");
    }

    /// <summary>
    /// ヘルプ表示処理
    /// </summary>
    private void _HelpLink()
    {
      // companySetting starts as a fresh model so it still supplies ToolGuidePdf when its load
      // fails or is skipped.
      var repo = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
      var companySetting = new CompanySettingModel();
      // AppMode builds a new ReactiveProperty on each access, so this reads the current
      // CoreConstFactory.Const.APP_MODE value. In OEM mode the company settings are read only
      // after a non-blank OEM company code is loaded.
      if (AppMode.Value == GalmeRen.Core.Const.AppMode.OEM)
      {
        var oemRepo = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();
        OEMCompanyModel oemComapny = new OEMCompanyModel();

        // On a missing file or a MessagePack decode failure, a default OEM model is written back
        // and oemComapny keeps its constructed values. Any other exception is logged and
        // propagates to the caller.
        try
        {
          // OEM事業者モデルを取得
          oemComapny.Copy(oemRepo.LoadDefault());
        }
        catch (FileNotExistException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // 上記で設定ファイルが無い場合はデフォルト値を保存
          oemRepo.SaveDefault(new OEMCompanyModel());
        }
        catch (MessagePack.MessagePackSerializationException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // デシリアライズに失敗したらデフォルト値で初期化
          oemRepo.SaveDefault(new OEMCompanyModel());
        }
        catch (Exception exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);
          // Bare throw rethrows after logging and keeps the original stack trace.
          throw;
        }

        // A blank or whitespace code skips the company settings load entirely, leaving
        // companySetting at its constructed values for the link decision below.
        if (string.IsNullOrWhiteSpace(oemComapny.OemCompanyCode))
        {
          // ログ出力
          LogSingleton.Instance.Debug($"事業者コードの取得に失敗", isForcedOutputLog: _isForcedOutputLog);
        }
        else
        {
          // OEM事業者コードをシングルトンクラスに設定
          OEMCompanySingleton.Instance.SetCompanyCode(oemComapny);

          // The code is stored in OEMCompanySingleton before this load; the fallback branches
          // below read the singleton again and write defaults only when it holds a non-blank code.
          try
          {
            // 会社モデルを読み込む
            companySetting.Copy(repo.LoadDefault());
          }
          catch (FileNotExistException exception)
          {
            // ログ出力
            LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

            // 上記で設定ファイルが無い場合かつ、OEM事業者コードの取得に成功している場合はデフォルト値を保存
            if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
            {
              repo.SaveDefault(new CompanySettingModel());
            }
          }
          catch (MessagePack.MessagePackSerializationException exception)
          {
            // ログ出力
            LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

            // 上記でデシリアライズに失敗かつ、OEM事業者コードの取得に成功している場合はデフォルト値で初期化
            if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
            {
              repo.SaveDefault(new CompanySettingModel());
            }
          }
          catch (Exception exception)
          {
            // 上記以外のエラー
            // ログ出力
            LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);
            throw;
          }
        }
      }
      else
      {
        // Outside OEM mode the company settings are loaded unconditionally, writing defaults when
        // the file is missing or fails to decode, as in the OEM path.
        try
        {
          // 会社モデルを読み込む
          companySetting.Copy(repo.LoadDefault());
        }
        catch (FileNotExistException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // 上記で設定ファイルが無い場合はデフォルト値を保存
          repo.SaveDefault(new CompanySettingModel());
        }
        catch (MessagePack.MessagePackSerializationException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // デシリアライズに失敗したらデフォルト値で初期化
          repo.SaveDefault(new CompanySettingModel());
        }
        catch (Exception exception)
        {
          // 上記以外のエラー
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);
          throw;
        }
      }

      // ヘルプ（ご利用ガイド）がまだ配布設定されていない場合は、デフォルトのヘルプ（ご利用ガイド）を表示する
      this.toolGuidePDFLink = companySetting.ToolGuidePdf;
      // Three cases. If ToolGuidePdf is non-empty, the label shows and that link is used. If it is
      // empty outside OEM mode, UiConstFactory.Const.TOOL_GUIDE_PDF is used with the label. If it
      // is empty in OEM mode, the link stays empty and the label is blank, hiding the guide and
      // making a click a no-op.
      if (string.IsNullOrEmpty(this.toolGuidePDFLink))
      {
        // OEM以外なら、デフォルトのヘルプ（ご利用ガイド）を表示する
        if (!(this.AppMode.Value == GalmeRen.Core.Const.AppMode.OEM))
        {
          // Setting HelpGuide.Value to a different value raises the constructor's subscription, so
          // _HelpLink runs once more. That nested run sets the same value, and ReactiveProperty's
          // default distinct-until-changed mode stops the chain there.
          this.toolGuidePDFLink = UiConstFactory.Const.TOOL_GUIDE_PDF;
          HelpGuide.Value = "ヘルプ（ご利用ガイド）";
        }
        else
        {
          // OEMならば非表示
          HelpGuide.Value = "";
        }

        // Returning here skips the label assignment below, which would otherwise show the label
        // again in the OEM case.
        return;
      }

      // ヘルプ（ご利用ガイド）テキスト
      HelpGuide.Value = "ヘルプ（ご利用ガイド）";
    }

    /// <summary>
    /// ヘルプ（ご利用ガイド）クリック時の処理
    /// </summary>
    private void _HelpGuideHyperLinkAction()
    {
      // Covers the OEM case with no configured guide, where the label is blank.
      if (string.IsNullOrEmpty(this.toolGuidePDFLink))
      {
        return;
      }

      // UseShellExecute opens the path or URL with the system's registered handler instead of
      // running it as an executable; setting it explicitly matters on .NET Core and later, where
      // it defaults to false.
      Process.Start(new ProcessStartInfo(this.toolGuidePDFLink) { UseShellExecute = true });
    }

    /// <summary>
    /// ヘルプ表示の更新処理
    /// </summary>
    private void _UpdateHelpLinkAction(object sender, EventArgs e)
    {
      // Repeats _HelpLink step for step. A change to the lookup or fallback rules has to be made
      // in both methods to keep the initial and hourly results consistent.
      var repo = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
      var companySetting = new CompanySettingModel();
      if (AppMode.Value == GalmeRen.Core.Const.AppMode.OEM)
      {
        var oemRepo = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();
        OEMCompanyModel oemComapny = new OEMCompanyModel();

        try
        {
          // OEM事業者モデルを取得
          oemComapny.Copy(oemRepo.LoadDefault());
        }
        catch (FileNotExistException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // 上記で設定ファイルが無い場合はデフォルト値を保存
          oemRepo.SaveDefault(new OEMCompanyModel());
        }
        catch (MessagePack.MessagePackSerializationException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // デシリアライズに失敗したらデフォルト値で初期化
          oemRepo.SaveDefault(new OEMCompanyModel());
        }
        catch (Exception exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);
          throw;
        }

        if (string.IsNullOrWhiteSpace(oemComapny.OemCompanyCode))
        {
          // ログ出力
          LogSingleton.Instance.Debug($"事業者コードの取得に失敗", isForcedOutputLog: _isForcedOutputLog);
        }
        else
        {
          // OEM事業者コードをシングルトンクラスに設定
          OEMCompanySingleton.Instance.SetCompanyCode(oemComapny);

          try
          {
            // 会社モデルを読み込む
            companySetting.Copy(repo.LoadDefault());
          }
          catch (FileNotExistException exception)
          {
            // ログ出力
            LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

            // 上記で設定ファイルが無い場合かつ、OEM事業者コードの取得に成功している場合はデフォルト値を保存
            if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
            {
              repo.SaveDefault(new CompanySettingModel());
            }
          }
          catch (MessagePack.MessagePackSerializationException exception)
          {
            // ログ出力
            LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

            // 上記でデシリアライズに失敗かつ、OEM事業者コードの取得に成功している場合はデフォルト値で初期化
            if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
            {
              repo.SaveDefault(new CompanySettingModel());
            }
          }
          catch (Exception exception)
          {
            // 上記以外のエラー
            // ログ出力
            LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);
            throw;
          }
        }
      }
      else
      {
        try
        {
          // 会社モデルを読み込む
          companySetting.Copy(repo.LoadDefault());
        }
        catch (FileNotExistException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // 上記で設定ファイルが無い場合はデフォルト値を保存
          repo.SaveDefault(new CompanySettingModel());
        }
        catch (MessagePack.MessagePackSerializationException exception)
        {
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);

          // デシリアライズに失敗したらデフォルト値で初期化
          repo.SaveDefault(new CompanySettingModel());
        }
        catch (Exception exception)
        {
          // 上記以外のエラー
          // ログ出力
          LogSingleton.Instance.Debug(exception, isForcedOutputLog: _isForcedOutputLog);
          throw;
        }
      }

      // ヘルプ（ご利用ガイド）がまだ配布設定されていない場合は、デフォルトのヘルプ（ご利用ガイド）を表示する
      this.toolGuidePDFLink = companySetting.ToolGuidePdf;
      if (string.IsNullOrEmpty(this.toolGuidePDFLink))
      {
        // OEM以外なら、デフォルトのヘルプ（ご利用ガイド）を表示する
        if (!(this.AppMode.Value == GalmeRen.Core.Const.AppMode.OEM))
        {
          this.toolGuidePDFLink = UiConstFactory.Const.TOOL_GUIDE_PDF;
          HelpGuide.Value = "ヘルプ（ご利用ガイド）";
        }
        else
        {
          // OEMならば非表示
          HelpGuide.Value = "";
        }

        return;
      }

      // ヘルプ（ご利用ガイド）テキスト
      HelpGuide.Value = "ヘルプ（ご利用ガイド）";
    }

    /// <summary>
    /// リソース開放
    /// </summary>
    public void Dispose()
    {
      // Disposing the sources ends the subscriptions made in the constructor. AppMode is not
      // listed because each access builds a separate instance.
      HeaderUserName.Dispose();
      HeaderAuthType.Dispose();
      OnClickBackButtonCommand.Dispose();
      HelpGuideHyperLinkCommand.Dispose();
      HelpGuide.Dispose();
    }

    /// <summary>
    /// ナビゲーションされたときの処理
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedTo(NavigationContext navigationContext)
    {
      // UserName設定
      HeaderUserName.Value = InjectionModel.DisplayName;

      // 認証区分設定
      HeaderAuthType.Value = InjectionModel.AuthType;
    }

    /// <summary>
    /// 指定したナビゲーション要求に応じるかどうかを判断するメソッド
    /// </summary>
    /// <param name="navigationContext"></param>
    /// <returns></returns>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
      // Returning true lets Prism reuse this existing view and view model on later navigations
      // instead of creating a new one. The constructor, timer and initial help lookup then run
      // once per instance, while OnNavigatedTo refreshes the header each time.
      return true;
    }

    /// <summary>
    /// 他の画面に遷移する前
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }
  }
}
