/*
 * Reads restore history records, by page or by search, through a repository that Initialize
 * creates for a company code and account id. Until Initialize runs, each query returns null or
 * false without touching storage. Each query locks on the repository instance, runs inside its
 * ExecByContext callback, orders records newest first by BeginTime, and logs exceptions instead of
 * throwing them. CurrentPageNo holds the page a caller is showing and raises change notification
 * for binding.
 */
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using Grpc.Core;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.UserControls.History.Models;

public class RestoreHistoryModel : BindableBase
{
    /// <summary>
    /// Page numbers start at 1.
    /// </summary>
    private int _currentPage = 1;
    /// <summary>
    /// Null until Initialize runs; it is also the lock object, so calls through the same model run
    /// one at a time.
    /// </summary>
    private RestoreHistoryModelRepository? _restoreHistoryRepos = null;

    //
    // Properties
    //
    public int CurrentPageNo
    {
        get => _currentPage;
        // SetProperty raises PropertyChanged only when the value actually changes.
        set => SetProperty(ref _currentPage, value);
    }

    //
    // Public Method
    //
    public void Initialize(string companyCode, string accountId)
    {
        // Calling this again replaces the repository, so later calls lock on the new instance.
        _restoreHistoryRepos = new RestoreHistoryModelRepository(companyCode, accountId);
    }

    public RestoreIndivisualHistoryModel? GetLastHistory()
    {
        // Stays null when uninitialized, when there are no records, or when the query throws, in
        // which case the error is only logged.
        RestoreIndivisualHistoryModel? lastHistory = null;
        if (_restoreHistoryRepos is not null)
        {
            lock (_restoreHistoryRepos)
            {
                try
                {
                    _restoreHistoryRepos.ExecByContext((context) =>
                    {
                        lastHistory = context.RestoreHistoryModels.OrderByDescending(x => x.BeginTime).FirstOrDefault();
                    });
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            }
        }

        return lastHistory;
    }

    public bool GetHistories(int startIndex, int numToGetAtOnce,
        Action<int, IEnumerable<RestoreIndivisualHistoryModel>> action)
    {
        if(_restoreHistoryRepos is null)
        {
            return false;
        }
        lock (_restoreHistoryRepos)
        {
            try
            {
                _restoreHistoryRepos.ExecByContext((context) =>
                {
                    // The action receives the total record count and one page, newest first:
                    // startIndex 20 with numToGetAtOnce 10 yields records 21 to 30. The page is a
                    // deferred query that runs only when the action enumerates it inside this
                    // callback.
                    action.Invoke(
                        context.RestoreHistoryModels.Count(),
                        context.RestoreHistoryModels.
                        OrderByDescending(x => x.BeginTime).Skip(startIndex).Take(numToGetAtOnce));
                });
            }
            catch (RpcException ex)
            {
                // gRPC failures are logged at debug level and other errors at error level; both
                // end with false, including exceptions thrown by the action itself.
                LogSingleton.Instance.Debug(ex);
                return false;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                return false;
            }
        }
        // True means the action ran without throwing.
        return true;
    }

    public RestoreIndivisualHistoryModel? Search(Func<RestoreIndivisualHistoryModel,bool> judge)
    {
        RestoreIndivisualHistoryModel? found = null;
        if (_restoreHistoryRepos is null)
        {
            return null;
        }
        lock (_restoreHistoryRepos)
        {
            try
            {
                _restoreHistoryRepos.ExecByContext((context) =>
                {
                    // Records are tested newest first, and the loop stops at the first match, so
                    // judge sees no older record once one passes.
                    var histories = context.RestoreHistoryModels.OrderByDescending(x => x.BeginTime);
                    foreach(var history in histories)
                    {
                        if (judge(history))
                        {
                            found = history;
                            break;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }
        // Null means no match, no repository, or a failure that was logged.
        return found;
    }
}
