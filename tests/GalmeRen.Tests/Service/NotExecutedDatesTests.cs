/*
 * Calls the Worker's private _EnumerateNotExecutedDates through reflection on an instance whose
 * constructor never ran. This checks that scheduled backup times strictly between sleep and wakeup
 * are listed, that weekday and daily schedules work, and that a disabled schedule lists nothing.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Service;
using Xunit;

namespace GalmeRen.Tests.Service;

/// <summary>停止（スリープ・ログアウト）から復帰までの間に実行されなかった自動バックアップの日時を列挙する。</summary>
public class NotExecutedDatesTests
{
    private static DateTime[] Enumerate(DateTime sleeping, DateTime wakeup, BackupSettingModel setting)
    {
        // GetUninitializedObject skips the constructor. The method under test must therefore
        // depend only on its arguments.
        var worker = RuntimeHelpers.GetUninitializedObject(typeof(Worker));
        var method = typeof(Worker).GetMethod("_EnumerateNotExecutedDates", BindingFlags.Instance | BindingFlags.NonPublic, [typeof(DateTime), typeof(DateTime), typeof(BackupSettingModel)])!;
        // ToArray forces the returned sequence to be enumerated, which also runs any lazy iterator
        // code.
        return ((IEnumerable<DateTime>)method.Invoke(worker, [sleeping, wakeup, setting])!).ToArray();
    }

    [Fact]
    public void ListsTheScheduledTimesBetweenSleepAndWakeup()
    {
        var setting = new BackupSettingModel
        {
            IsEnableAutoBackup = true,
            AutoBackupTiming = AutoBackupTiming.SpecifyTheDayOfWeek,
            // 月曜と水曜の 3:00
            IsEnableBackupTimingOnWeekList = [false, true, false, true, false, false, false],
            BackupTimingTime = new TimeSpan(3, 0, 0),
        };
        // 2024/6/3 は月曜。停止より前の 6/3 3:00 と、復帰ちょうどの時刻は含まない
        var sleeping = new DateTime(2024, 6, 3, 4, 0, 0);
        // Sleep is Monday 6/3 at 4:00, so 6/3 at 3:00 is already past. Up to 6/10 at 3:00:01 the
        // list is Wednesday 6/5 and Monday 6/10.
        Assert.Equal(new[] { new DateTime(2024, 6, 5, 3, 0, 0), new DateTime(2024, 6, 10, 3, 0, 0) }, Enumerate(sleeping, new DateTime(2024, 6, 10, 3, 0, 1), setting));
        // A wakeup at exactly 3:00 drops 6/10, so the end bound is exclusive.
        Assert.Equal(new[] { new DateTime(2024, 6, 5, 3, 0, 0) }, Enumerate(sleeping, new DateTime(2024, 6, 10, 3, 0, 0), setting));

        setting.AutoBackupTiming = AutoBackupTiming.Daily;
        // Daily from 6/3 at 4:00 to 6/11 at 0:00 gives 3:00 on 6/4 through 6/10, that is, 7 times.
        Assert.Equal(7, Enumerate(sleeping, new DateTime(2024, 6, 11, 0, 0, 0), setting).Length);

        setting.IsEnableAutoBackup = false;
        Assert.Empty(Enumerate(sleeping, new DateTime(2024, 6, 11, 0, 0, 0), setting));
    }
}
