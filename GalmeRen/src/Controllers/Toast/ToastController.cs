/*
 * Decides whether to show a storage usage toast, and shows each toast kind at most once while it
 * is marked as on screen. ShowIndicator loads the saved login settings for the login ID and
 * fetches usage through the indicator API with retries. It then picks the warning toast above 80
 * percent or the usage toast otherwise, each gated by its own per-account do-not-redisplay date.
 * NotifyControlSingleton, one instance shared by every ToastController, blocks a second copy of a
 * toast ID already registered as showing. Any failure inside ShowIndicator is logged and ends it
 * without a toast.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.Indicator;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Indicator;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Utils.Toasts;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.Controllers.Toast
{
    /// <summary>
    /// 表示中の通知を管理する
    /// </summary>
    internal class NotifyControlSingleton
    {
        /// <summary>
        /// The instance is created on first access, and every later call returns that same instance
        /// and therefore the same ID list.
        /// </summary>
        private static NotifyControlSingleton _thiz;
        public static NotifyControlSingleton Instance
        {
            get
            {
                if (_thiz == null)
                {
                    _thiz = new NotifyControlSingleton();
                }
                return _thiz;
            }
        }


        /// <summary>
        /// 表示中の通知のIDリスト
        /// </summary>
        private List<string> _showingNotifyIdList = new List<string>();


        /// <summary>
        /// 指定した通知のIDが表示中であることを返す
        /// </summary>
        public bool IsNotifyShowing(string notifyId)
        {
            // An ID counts as showing from AddShowingNotifyId until RemoveShowingNotifyId removes
            // it. Comparison is ordinal string equality.
            return _showingNotifyIdList.Contains(notifyId);
        }
        /// <summary>
        /// 表示中の通知のIDリスト
        /// </summary>
        public void AddShowingNotifyId(string notifyId)
        {
            // Nothing here stops a duplicate, so ShowIndicator tests IsNotifyShowing first.
            // RemoveShowingNotifyId takes out only one occurrence.
            _showingNotifyIdList.Add(notifyId);
        }
        public void RemoveShowingNotifyId(string notifyId)
        {
            _showingNotifyIdList.Remove(notifyId);
        }
    }

    /// <summary>
    /// 通知の表示を管理する
    /// </summary>
    public class ToastController
    {

        /// <summary>
        /// 残量通知を指定された条件で表示する
        /// </summary>
        public async void ShowIndicator(CommonInjectionModel injectionModel, CipheredConnectSettingModel connectSetting, bool isManual, bool isEnableUsageNotify)
        {
            // The whole body sits in this try, so a failed settings load, API call or number parse
            // is logged here and no toast appears.
            try
            {
                // ログイン情報の読み込み
                var cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                var cipheredLoginSettingModel = new CipheredLoginSettingModel();
                try
                {
                    try
                    {
                        // When the login settings file is missing or cannot be deserialized,
                        // defaults are saved for the next run, and this run goes on with the blank
                        // model created above.
                        cipheredLoginSettingModel.Copy(cipheredLoginSettingRepository.LoadDefault(""));
                    }
                    catch (FileNotExistException ex)
                    {
                        //初回だった場合はデフォルト値で作成
                        LogSingleton.Instance.Error(ex);
                        cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel(), "");
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        //初回だった場合はデフォルト値で作成
                        LogSingleton.Instance.Error(ex);
                        cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel(), "");
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }

                // 使用量情報の取得
                var usageResponseModel = new UsageResponseModel();
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    var indicatorController = IndicatorControllerFactory.Create();
                    usageResponseModel = await indicatorController.ExecGetUsage(injectionModel, connectSetting);
                });
                // UsedRate arrives as text. double.Parse follows the current culture and throws on
                // text that is not a number, which ends the method through the outer catch. For
                // example, "85.5" parses to 85.5.
                var usedRate = double.Parse(usageResponseModel.UsedRate);

                // 手動起動、使用量通知が有効、または使用率が80%を超える場合は表示する
                var shouldShow = isManual || isEnableUsageNotify || usedRate>80;

                // With neither flag set, only a rate strictly above 80 shows anything: 80.0 does
                // not, while 80.1 does.
                if (shouldShow)
                {
                    var ind = new GalmeRen.Utils.Toasts.IndicatorToast();
                    List<(string, double[])> usedRateDatas = new List<(string, double[])>();
                    // Both chart values are divided by 10; for example, a MyUsedRate of "450"
                    // gives 45.0. The table rows built below keep the undivided strings.
                    var myUsedRate = double.Parse(usageResponseModel.MyUsedRate) / 10.0;   // 10で割る
                    var otherUsedRate = double.Parse(usageResponseModel.OtherUsedRate) / 10.0;    // 10で割る

                    // This is one chart series with an empty label, holding the user's value and
                    // the other users' value in the same order as the group names.
                    usedRateDatas.Add(("", new double[] { myUsedRate, otherUsedRate }));
                    string[] group = new string[] { "ユーザー", "その他ユーザー" };
                    List<(string, string, string)> userData = new List<(string, string, string)>();
                    userData.Add((cipheredLoginSettingModel.UncipheredLoginId, usageResponseModel.MyUsedCapacity, usageResponseModel.MyUsedRate));
                    userData.Add(("その他ユーザー", usageResponseModel.OtherUsedCapacity, usageResponseModel.OtherUsedRate));
                    var course = "ご利用コース：" + usageResponseModel.PlanName;

                    // AnyDrive mode changes the course label wording and takes the plan-change URL
                    // from the API response instead of from the fixed constant.
                    if (CoreConstFactory.Const.APP_MODE==AppMode.AnyDrive)
                    {
                        course = "ご契約内容：" + usageResponseModel.PlanName;
                    }
                    var usedRateForView = $"{usageResponseModel.UsedCapacity}/{usageResponseModel.Capacity}({usageResponseModel.UsedRate}%利用中)";

                    // プラン変更先URLを取得
                    string planChangeURL = string.Empty;
                    if (CoreConstFactory.Const.APP_MODE == AppMode.AnyDrive)
                    {
                        planChangeURL = usageResponseModel.PlanChangeUrl;
                    }
                    else
                    {
                        planChangeURL = Const.UiConstFactory.Const.PLAN_CHANGE_URL;
                    }

                    // This uses the same threshold as shouldShow. Above 80 the warning toast and
                    // its own do-not-redisplay date are used, otherwise the usage toast and its
                    // date, so the two kinds are suppressed independently.
                    if (usedRate > 80)
                    {
                        if (_IsDisplayableUsageNotify(injectionModel, isManual, (x) => x.DoNotRedisplayCapacityWarningDate))
                        {
                            if (!NotifyControlSingleton.Instance.IsNotifyShowing(ind.WARRING_NOTIFY_ID))
                            {
                                // The ID is marked as showing before the toast is displayed, so
                                // another ShowIndicator run sees it and skips that toast until the
                                // ID is removed.
                                NotifyControlSingleton.Instance.AddShowingNotifyId(ind.WARRING_NOTIFY_ID);
                                ind.UsageWarringNotify(course, usedRateForView, group, usedRateDatas, userData, planChangeURL, isManual, injectionModel);
                            }
                        }
                    }
                    else
                    {
                        if (_IsDisplayableUsageNotify(injectionModel, isManual, (x) => x.DoNotRedisplayUsageNotifyDate))
                        {
                            if (!NotifyControlSingleton.Instance.IsNotifyShowing(ind.USAGE_NOTIFY_ID))
                            {
                                NotifyControlSingleton.Instance.AddShowingNotifyId(ind.USAGE_NOTIFY_ID);
                                ind.UsageNotify(course, usedRateForView, group, usedRateDatas, userData, planChangeURL, isManual, injectionModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Returns true at once for a manual request. Otherwise it loads the account's notify
        /// settings and turns the TimeSpan picked by selector into a date by adding it to
        /// IndicatorToast.BaseDate. It returns false only when that date falls in the current year
        /// and month. For example, a stored date earlier this month suppresses the toast, while a
        /// date in any other month allows it.
        /// </summary>
        private bool _IsDisplayableUsageNotify(CommonInjectionModel injectionModel, bool isManual, Func<CipheredNotifySettingModel, TimeSpan> selector)
        {
            if (isManual) return true;
            CipheredNotifySettingModel cipheredModelNotify = new CipheredNotifySettingModel();
            CipheredNotifySettingModelRepository notifyRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            try
            {
                try
                {
                    // Missing or unreadable settings are replaced on disk by defaults, and the
                    // check continues with the blank model. Any other load error is logged and
                    // rethrown to ShowIndicator, which logs it again and shows nothing.
                    cipheredModelNotify.Copy(notifyRepository.LoadDefault(injectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                    //初回だった場合はデフォルト値で作成
                    LogSingleton.Instance.Error(ex);
                    notifyRepository.SaveDefault(new CipheredNotifySettingModel(), injectionModel.AccountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    //初回だった場合はデフォルト値で作成
                    LogSingleton.Instance.Error(ex);
                    notifyRepository.SaveDefault(new CipheredNotifySettingModel(), injectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
            // TotalDays keeps fractions of a day, but only the year and month of the result are
            // compared.
            var lastDateTime = IndicatorToast.BaseDate.AddDays(selector(cipheredModelNotify).TotalDays);
            var pastDate = DateTime.Today;
            //月が進んでいない場合は表示しない
            if (lastDateTime.Year == pastDate.Year && lastDateTime.Month == pastDate.Month)
            {
                return false;
            }
            return true;
        }
    }
}
