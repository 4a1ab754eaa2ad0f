/*
 * Holds the bindable state of a backup and delete run: names, start time, progress, target and
 * result counts, status codes, four visibility flags, and login and admin flags. Every property
 * except AppName wraps a field through Prism's SetProperty, so this model raises PropertyChanged
 * for a property only when the new value differs from the stored one. No property checks ranges or
 * depends on another, so keeping the values consistent is left to whoever sets them.
 */
using GalmeRen.Const;
using GalmeRen.Core.Commanders;
using Prism.Mvvm;
using Reactive.Bindings;

namespace GalmeRen.Utils.Balloons.Models;

public class TaskTrayBalloonModel : BindableBase
{
    public string BackupExecutingName
    {
        get => _backupExecutingName;
        // SetProperty compares the new name with the stored one and skips notification when they
        // are equal, so assigning the same name again raises nothing.
        set => SetProperty(ref _backupExecutingName, value);
    }

    public string BackupStartTime
    {
        get => _backupStartTime;
        // Unlike the two name fields, the start time has no initializer, so it reads null until it
        // is first assigned.
        set => SetProperty(ref _backupStartTime, value);
    }

    public int ProgressPercent
    {
        get => _progressPercent;
        // No clamping happens here: a value outside 0 to 100 is stored and notified as given.
        set => SetProperty(ref _progressPercent, value);
    }

    /// <summary>
    /// Counts are long and are not checked against each other, so a retry count can exceed the
    /// backup count.
    /// </summary>
    public long ShouldBackupObjectCount
    {
        get => _shouldBackupObjectCount;
        set => SetProperty(ref _shouldBackupObjectCount, value);
    }

    public long ShouldRetryObjectCount
    {
        get => _shouldRetryObjectCount;
        set => SetProperty(ref _shouldRetryObjectCount, value);
    }


    public CurrentDeleteResult.Types.EnumDeleteStatusCode DeleteStatusCode
    {
        get => _deleteStatusCode;
        set => SetProperty(ref _deleteStatusCode, value);
    }
    public string DeleteExecutingName
    {
        get => _deleteExecutingName;
        set => SetProperty(ref _deleteExecutingName, value);
    }

    public long CurrentDeletedFailureCount
    {
        get => _currentDeletedFailureCount;
        set => SetProperty(ref _currentDeletedFailureCount, value);
    }

    public long CurrentDeletedSuccessCount
    {
        get => _currentDeletedSuccessCount;
        set => SetProperty(ref _currentDeletedSuccessCount, value);
    }

    public long CurrentExecutedBackupCount
    {
        get => _currentExecutedBackupCount;
        set => SetProperty(ref _currentExecutedBackupCount, value);
    }

    public long MaxBackupTargetCount
    {
        get => _maxBackupTargetCount;
        set => SetProperty(ref _maxBackupTargetCount, value);
    }

    public EachAutoBackupStatusCode StatusCode
    {
        get => _statusCode;
        set => SetProperty(ref _statusCode, value);
    }

    public long CurrentExecutedDeleteCount
    {
        get => _currentExecutedDeleteCount;
        set => SetProperty(ref _currentExecutedDeleteCount, value);
    }

    public long MaxDeletedTargetCount
    {
        get => _maxDeletedTargetCount;
        set => SetProperty(ref _maxDeletedTargetCount, value);
    }

    /// <summary>
    /// The four IsVisible flags are stored independently; nothing here keeps them exclusive, so
    /// several can be true at once.
    /// </summary>
    public bool IsVisibleNotExistBackupSource
    {
        get => _isVisibleNotExistBackupSource;
        set => SetProperty(ref _isVisibleNotExistBackupSource, value);
    }

    public bool IsVisibleStopAutoBackup
    {
        get => _isVisibleStopAutoBackup;
        set => SetProperty(ref _isVisibleStopAutoBackup, value);
    }

    public bool IsVisibleAutoBackupState
    {
        get => _isVisibleAutoBackupState;
        set => SetProperty(ref _isVisibleAutoBackupState, value);
    }

    public bool IsVisibleDeleteState
    {
        get => _isVisibleDeleteState;
        set => SetProperty(ref _isVisibleDeleteState, value);
    }


    private string _backupExecutingName=string.Empty;

    private string _deleteExecutingName=string.Empty;

    private string _backupStartTime;

    private int _progressPercent;

    private long _shouldBackupObjectCount;

    private long _shouldRetryObjectCount;

    private CurrentDeleteResult.Types.EnumDeleteStatusCode _deleteStatusCode;

    private long _currentDeletedFailureCount;

    private long _currentDeletedSuccessCount;

    private long _currentExecutedBackupCount;

    private long _maxBackupTargetCount;

    private EachAutoBackupStatusCode _statusCode;

    private long _currentExecutedDeleteCount;

    private long _maxDeletedTargetCount;

    private bool _isVisibleNotExistBackupSource;

    private bool _isVisibleStopAutoBackup;

    private bool _isVisibleAutoBackupState;

    private bool _isVisibleDeleteState;

    private bool _isLoggedIn;

    private bool _isAdmin;

    /// <summary>
    /// AppName is set from the constant at construction and has no setter of its own; changes to
    /// its Value notify through the reactive property itself, not through this model's
    /// PropertyChanged.
    /// </summary>
    public ReactivePropertySlim<string> AppName { get; } = new(UiConstFactory.Const.APPLICATION_NAME);

    public bool IsLoggedIn
    {
        get => _isLoggedIn;
        set => SetProperty(ref _isLoggedIn, value);
    }

    public bool IsAdmin
    {
        // IsAdmin is stored apart from IsLoggedIn, so it can be true while IsLoggedIn is false.
        get => _isAdmin;
        set => SetProperty(ref _isAdmin, value);
    }
}
