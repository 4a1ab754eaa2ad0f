/*
 * Runs a caller-supplied delegate against an AutoBackupDbContext built on a freshly opened SQLite
 * connection, in three variants: one returning a value, one returning nothing, and one that also
 * calls SaveChanges after the delegate. Each variant rejects a blank connection string, opens the
 * connection through a DisposableThreadLocal factory, disposes the context and then the connection
 * wrapper when the method exits, and logs any exception before rethrowing it.
 */
using System;
using System.Data.SQLite;
using System.IO;
using GalmeRen.Core.Utils;
using GalmeRen.Core.Contexts;

namespace GalmeRen.Service.Repositories
{
    public class SQLiteRepositoryInvokerBase
    {
        protected internal TResult _InvokeDbOperation<TResult>(string connectionString, Func<AutoBackupDbContext, TResult> func)
        {
            try
            {
                // The check sits inside the try, so a null, empty or whitespace-only string is
                // logged as well as thrown as InvalidDataException.
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new InvalidDataException("_ConnectionString is null or whitespace");
                }
                using var threadLocalConnection = DisposableThreadLocal.Create(() =>
                {
                    var connection = new SQLiteConnection(connectionString);
                    connection.Open();
                    return connection;
                });
                using var autoBackupDbContext = new AutoBackupDbContext(threadLocalConnection.Value, false);
                // The context is disposed as soon as this method returns, so func should produce a
                // finished value; a deferred query handed back would be enumerated after disposal.
                return func(autoBackupDbContext);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // A bare throw keeps the original stack trace, so callers see the real failure
                // after it has been logged.
                throw;
            }
        }

        protected internal void _InvokeDbOperation(string connectionString, Action<AutoBackupDbContext> action)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new InvalidDataException("_ConnectionString is null or whitespace");
                }
                using var threadLocalConnection = DisposableThreadLocal.Create(() =>
                {
                    var connection = new SQLiteConnection(connectionString);
                    connection.Open();
                    return connection;
                });
                using var autoBackupDbContext = new AutoBackupDbContext(threadLocalConnection.Value, false);
                action(autoBackupDbContext);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        protected internal void _InvokeDbOperationWithSave(string connectionString, Action<AutoBackupDbContext> action)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new InvalidDataException("_ConnectionString is null or whitespace");
                }
                using var threadLocalConnection = DisposableThreadLocal.Create(() =>
                {
                    var connection = new SQLiteConnection(connectionString);
                    connection.Open();
                    return connection;
                });
                using var autoBackupDbContext = new AutoBackupDbContext(threadLocalConnection.Value, false);
                action(autoBackupDbContext);
                // SaveChanges runs only if action finishes without throwing, so an exception in
                // action leaves its changes unsaved.
                autoBackupDbContext.SaveChanges();
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }
    }
}
