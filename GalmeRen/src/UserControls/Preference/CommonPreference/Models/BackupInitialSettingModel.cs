/*
 * Holds the bindable settings for the initial backup setup. Every property raises change
 * notification through Prism's SetProperty, and only when the new value differs from the stored
 * one. The time fields start at the local time of day when the instance is created. The week flags
 * start as seven false entries.
 */
using System;
using System.Collections.Generic;
using GalmeRen.Core.Const;
using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.CommonPreference.Models;

public class BackupInitialSettingModel : BindableBase
{
    public string BackupDestFolderName
    {
        get => _backupDestFolderName;
        set => SetProperty(ref _backupDestFolderName, value);
    }

    public string AutoBackupFolderPath
    {
        get => _autoBackupFolderPath;
        set => SetProperty(ref _autoBackupFolderPath, value);
    }

    public TimeSpan SelectedBackupTime
    {
        get => _selectedBackupTime;
        set => SetProperty(ref _selectedBackupTime, value);
    }

    public bool IsEnableBackupPause
    {
        get => _isEnableBackupPause;
        set => SetProperty(ref _isEnableBackupPause, value);
    }

    public TimeSpan SelectedPauseStartTime
    {
        get => _selectedPauseStartTime;
        set => SetProperty(ref _selectedPauseStartTime, value);
    }

    public TimeSpan SelectedPauseEndTime
    {
        get => _selectedPauseEndTime;
        set => SetProperty(ref _selectedPauseEndTime, value);
    }

    public AutoBackupTiming AutoBackupTiming
    {
        get => _autoBackupTiming;
        set => SetProperty(ref _autoBackupTiming, value);
    }

    /// <summary>
    /// Assigning a new list raises a notification. Changing an element of the existing list does
    /// not, because the setter is never called.
    /// </summary>
    public IList<bool> IsEnableBackupTimingOnWeekList
    {
        get => _isEnableBackupTimingOnWeekList;
        set => SetProperty(ref _isEnableBackupTimingOnWeekList, value);
    }

    public bool IsVisibleBackButton
    {
        get => _isVisibleBackButton;
        set => SetProperty(ref _isVisibleBackButton, value);
    }

    private string _backupDestFolderName = string.Empty;

    private string _autoBackupFolderPath = string.Empty;

    /// <summary>
    /// This is read once, when the instance is created, and it keeps fractional seconds. For
    /// example, an instance created at 14:30:05.123 starts with 14:30:05.1230000, and each new
    /// instance gets its own value.
    /// </summary>
    private TimeSpan _selectedBackupTime = DateTime.Now.TimeOfDay;

    private bool _isEnableBackupPause = false;

    private TimeSpan _selectedPauseStartTime = DateTime.Now.TimeOfDay;

    private TimeSpan _selectedPauseEndTime = DateTime.Now.TimeOfDay;

    private AutoBackupTiming _autoBackupTiming = AutoBackupTiming.Daily;

    /// <summary>
    /// There are exactly seven flags, all false at first, so no day is enabled until an entry is
    /// set.
    /// </summary>
    private IList<bool> _isEnableBackupTimingOnWeekList =
        new List<bool> { false, false, false, false, false, false, false };

    private bool _isVisibleBackButton;
}
