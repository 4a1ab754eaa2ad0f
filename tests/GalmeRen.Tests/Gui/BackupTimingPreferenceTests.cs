/*
 * Changes the timing and the weekday flags on the view model and checks after each change that
 * IsEnableCompletedButton is recomputed at once.
 */
using GalmeRen.Core.Const;
using GalmeRen.UserControls.Preference.CommonPreference.ViewModels;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// 自動バックアップのタイミング設定: 毎日なら完了できる。曜日指定なら一つ以上の曜日が要る。
/// </summary>
public class BackupTimingPreferenceTests
{
    [Fact]
    public void CompletingNeedsADayOnlyWhenDaysOfTheWeekAreChosen()
    {
        using var vm = new BackupTimingPreferenceViewModel();

        vm.AutoBackupTiming.Value = AutoBackupTiming.SpecifyTheDayOfWeek;
        Assert.False(vm.IsEnableCompletedButton.Value);

        vm.IsEnableBackupTimingOnWeekWed.Value = true;
        Assert.True(vm.IsEnableCompletedButton.Value);

        vm.IsEnableBackupTimingOnWeekWed.Value = false;
        Assert.False(vm.IsEnableCompletedButton.Value);

        // Daily enables completion even though every weekday flag is now false.
        vm.AutoBackupTiming.Value = AutoBackupTiming.Daily;
        Assert.True(vm.IsEnableCompletedButton.Value);
    }
}
