/*
 * Lets gRPC callers read, change and remove a process-wide executing-function state held by the
 * ExecutingServiceFunction.Instance singleton, with each handler running its call through
 * Task.Run. The private manual backup routine first loads per-account connection and notify
 * settings, writing a fresh default file whenever loading fails because the file is missing or
 * cannot be deserialized. It then refreshes the session id on _injectionModel and hands the
 * settings, the shared notify and error lists, the semaphore and the cancellation token to the
 * backup controller. Once the controller call ends, whether or not it threw, the routine clears
 * the executing state and writes the mail send outcome back into the notify settings file.
 */
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using Google.Protobuf.WellKnownTypes;
using MessagePack;
using Microsoft.Extensions.Hosting;

namespace GalmeRen.Service;
public partial class Worker : BackgroundService
{
    #region GRPC Service
    /// <summary>
    /// Returns the singleton's current state; the request and call context are not read.
    /// </summary>
    public async Task<ExecutingServiceResult> GetExecutingServiceFunctionStateAsync(Empty request, Grpc.Core.ServerCallContext context)
    {
        return await Task.Run(() =>
        {
            return ExecutingServiceFunction.Instance.GetCurrentExcutingServiceFunctionState();
        });
    }

    /// <summary>
    /// Same as the plain state query but goes through the singleton's DelItem variant of the
    /// lookup.
    /// </summary>
    public async Task<ExecutingServiceResult> GetExecutingServiceFunctionStateDelItemAsync(Empty request, Grpc.Core.ServerCallContext context)
    {
        return await Task.Run(() =>
        {
            return ExecutingServiceFunction.Instance.GetCurrentExcutingServiceFunctionStateDelItem();
        });
    }

    public async Task<TryExecuteResult> ChangeExecutingServiceFunctionStateAsync(ExecuteFuncType executeFuncType, Grpc.Core.ServerCallContext context)
    {
        return await Task.Run(() =>
        {
            TryExecuteResult result = new TryExecuteResult();
            // The numeric Status from the message is cast directly to ExecutingServiceState, and
            // the same result object is passed in so TryChangeState can fill in the outcome
            // returned to the caller.
            ExecutingServiceFunction.Instance.TryChangeState((ExecutingServiceState)executeFuncType.Status, result);
            return result;
        });
    }

    public async Task<Empty> RemoveExecutingServiceFunctionStateAsync(ExecuteFuncType executeFuncType, Grpc.Core.ServerCallContext context)
    {
        return await Task.Run(() =>
        {
            // Removes the given state and returns Empty without reporting whether anything was
            // removed.
            ExecutingServiceFunction.Instance.RemoveExecutingState((ExecutingServiceState)executeFuncType.Status);
            return new Empty();
        });
    }
    #endregion

    #region Private Method

    /// <summary>
    /// stateToExec is the state cleared when the backup finishes, and request supplies the
    /// ClientAutoBackupId for the controller.
    /// </summary>
    private async Task ExecManuallyBackupAsync(ExecutingServiceState stateToExec, Task t, ManualRequest request)
    {
        var connectSetting = new CipheredConnectSettingModel();
        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

        try
        {
            // On a missing or undeserializable file, connectSetting stays default-constructed and
            // a default file is saved so later loads succeed; any other exception propagates.
            connectSetting.Copy(connectSettingRepository.LoadDefault(_injectionModel.AccountId));
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Error(ex);
            connectSettingRepository.SaveDefault(new CipheredConnectSettingModel(), _injectionModel.AccountId);
        }
        catch (MessagePackSerializationException ex)
        {
           LogSingleton.Instance.Error(ex);
           connectSettingRepository.SaveDefault(new CipheredConnectSettingModel(), _injectionModel.AccountId);
        }

        // The client is picked using the loaded InternetProtocol, so the connection settings must
        // be resolved before this line.
        LoginSessionCheckClient loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol);
        await Task.Run(async () =>
        {
            var response = await loginSessionCheckClient.GetAsync(_injectionModel);
            // The new session id is stored on _injectionModel, which the backup controller
            // receives later, so this refresh has to come before the backup call.
            _injectionModel.SessionId = response.SessionId;
        });

        var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
        // Unlike the other settings, a failure here is not caught and ends the method before the
        // backup starts.
        var backupSetting = backupSettingRepository.LoadDefault(_injectionModel.AccountId);
        var notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
        var notifySetting = new CipheredNotifySettingModel();
        try
        {
            notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));

        }
        catch (FileNotExistException ex)
        {
           LogSingleton.Instance.Error(ex);
           notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
        }
        catch (MessagePackSerializationException ex)
        {
           LogSingleton.Instance.Error(ex);
           notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
        }

        var toolSettingModel = LoadToolSetting();

        await Task.Run(async () =>
        {
            try
            {
                await _autoBackupController.ExecManuallyBackupAsync(
                    connectSetting,
                    _injectionModel,
                    backupSetting,
                    request.ClientAutoBackupId,
                    toolSettingModel,
                    notifySetting,
                    _notifyList,
                    _backupErrorList,
                    _dataCorrectionSemaphore,
                    _cancellationTokenSource.Token
                );
            }
            finally
            {
                // Placed in finally so the state is cleared even when the backup throws or is
                // cancelled.
                ExecutingServiceFunction.Instance.RemoveExecutingState(stateToExec);
                var notifySetting2 = new CipheredNotifySettingModel();
                CipheredNotifySettingModelRepository notifySettingRepository2 =
                    SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();

                // Any exception while reloading or saving the notify file is discarded here, so it
                // does not surface from the finally block.
                try
                {
                    try
                    {
                        // The file is read again after the backup rather than reusing
                        // notifySetting.
                        notifySetting2.Copy(notifySettingRepository2.LoadDefault(_injectionModel.AccountId));
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        notifySettingRepository2.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        notifySettingRepository2.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                    }

                    // Failed increments _mailErrCount and marks sending as failed, Success marks
                    // it successful, and any other value leaves IsEnableSend as loaded.
                    if (_autoBackupController.MailSendError == SendStatus.Failed)
                    {
                        ++_mailErrCount;
                        notifySetting2.IsEnableSend = SendStatus.Failed;
                    }
                    else if (_autoBackupController.MailSendError == SendStatus.Success)
                    {
                        notifySetting2.IsEnableSend = SendStatus.Success;
                    }

                    // Saved in every case, including when IsEnableSend was left unchanged.
                    notifySettingRepository2.SaveDefault(notifySetting2, _injectionModel.AccountId);
                }
                catch (Exception)
                {
                }
            }
        });
    }
    #endregion
}
