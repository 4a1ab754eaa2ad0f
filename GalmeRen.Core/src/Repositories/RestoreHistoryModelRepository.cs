/*
 * Stores restore-history records in a per-account SQLite database under the local base directory,
 * company code and account id. Each operation opens its own connection, wraps it in a context that
 * does not own it, runs, and then disposes both, so no connection stays open between calls. Errors
 * are logged and rethrown to the caller. CreateCsvForArchive exports every record newest first as
 * UTF-8 CSV, reading the table in pages of fixed size.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace GalmeRen.Core.Repositories
{
    public class RestoreHistoryModelRepository
    {
        private readonly string connectionString;

        public const string DB_NAME = @"RestoreHistories.sqlite";

        public RestoreHistoryModelRepository(string companyCode, string accountId)
        {
            string targetPath = GetDBPath(companyCode, accountId);

            // Creates the account folder before any connection opens, because SQLite cannot create
            // the database file in a directory that does not exist.
            string DBDir = Path.GetDirectoryName(targetPath);
            if (!Directory.Exists(DBDir))
            {
                Directory.CreateDirectory(DBDir);
            }

            // WAL journal mode lets readers work while a writer commits; transactions default to
            // read-committed isolation.
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder
            {
                DataSource = targetPath,
                JournalMode = SQLiteJournalModeEnum.Wal,
                DefaultIsolationLevel = IsolationLevel.ReadCommitted
            };

            connectionString = builder.ConnectionString;

            // Selects the native SQLite provider for SQLitePCL and applies a global SQLite
            // configuration option. Both run in every constructor, before any connection is
            // opened.
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
            SQLitePCL.raw.sqlite3_config(2);
        }

        /// <summary>
        /// Example: company "C1" and account "A1" give base\C1\A1\RestoreHistories.sqlite;
        /// Path.Combine skips an empty company code.
        /// </summary>
        public static string GetDBPath(string companyCode, string accountId) =>
            Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, companyCode, accountId, DB_NAME);

        /// <summary>
        /// Each call opens a fresh connection. The using around the returned wrapper ends its life,
        /// and contexts are built with false so they leave the connection to that wrapper.
        /// </summary>
        private DisposableThreadLocal<SQLiteConnection> CreateThreadLocalConnection() =>
            DisposableThreadLocal.Create(() =>
            {
                var connection = new SQLiteConnection(connectionString);
                connection.Open();
                return connection;
            });
        public RestoreIndivisualHistoryModel AddNewHistory(string dstFolder, DateTime beginDateTime, string errCsvFilePath)
        {
            try
            {
                // A new record starts in Preparing, with a fresh GUID as key, an empty source
                // folder, and EndTime at DateTime.MinValue until the manager's Save sets the real
                // end.
                var model = new RestoreIndivisualHistoryModel
                {
                    RestoreId = Guid.NewGuid(),
                    BeginTime = beginDateTime,
                    EndTime = DateTime.MinValue,
                    SrcFolder = string.Empty,
                    DstFolder = dstFolder,
                    TotalFileCount = 0,
                    SucceededFileCount = 0,
                    ErrCsvFilePath = errCsvFilePath,
                    ResultStatus = RestoreResultStatus.Preparing

                };
                using (DisposableThreadLocal<SQLiteConnection> connection = CreateThreadLocalConnection())
                {
                    using (RestoreDbContext context = new RestoreDbContext(connection.Value, false))
                    {
                        context.RestoreHistoryModels.Add(model);
                        context.SaveChanges();
                    }

                }
                return model;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }
        public void Update(RestoreIndivisualHistoryModel model)
        {
            try
            {
                using (DisposableThreadLocal<SQLiteConnection> connection = CreateThreadLocalConnection())
                {
                    using (RestoreDbContext context = new RestoreDbContext(connection.Value, false))
                    {
                        // Matches records on the GUID's string form. The predicate is a Func
                        // rather than an expression, so the comparison runs in memory over rows
                        // read from the table.
                        Func<RestoreIndivisualHistoryModel, bool> restoreIdWhere = x => x.RestoreId.ToString().Equals(model.RestoreId.ToString());
                        var dbModel = context.RestoreHistoryModels.FirstOrDefault(restoreIdWhere);
                        // If the record no longer exists, nothing is written and no error is
                        // raised.
                        if (null != dbModel)
                        {
                            dbModel.Copy(model);
                            context.SaveChanges();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Lets callers run any context work on a short-lived connection. Unlike the other
        /// operations, failures here are logged at debug level before being rethrown.
        /// </summary>
        public void ExecByContext(Action<RestoreDbContext> executer)
        {

            try
            {
                using (DisposableThreadLocal<SQLiteConnection> connection = CreateThreadLocalConnection())
                {
                    using (RestoreDbContext context = new RestoreDbContext(connection.Value, false))
                    {
                        executer(context);
                    }

                }
            }
            catch (Exception e)
            {
                
                LogSingleton.Instance.Debug(e);
                throw;
            }
        }
        /// <summary>
        /// Runs the given SQL text as a reader and hands that reader to the callback. The callback
        /// must consume the rows before it returns, because the reader, command and connection are
        /// disposed right after.
        /// </summary>
        public string ExecByCommand(string commandstr, Action<SQLiteDataReader> executer)
        {
            string resultRestoreId = null;
            try
            {
                using (DisposableThreadLocal<SQLiteConnection> connection = CreateThreadLocalConnection())
                {
                    using (var command = new SQLiteCommand(connection.Value))
                    {
                        command.CommandText = commandstr;

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            executer(reader);
                        }
                    }
                }


            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
            return resultRestoreId;
        }

        /// <summary>
        /// アーカイブ用のCSV作成
        /// </summary>
        /// <returns></returns>
        public virtual MemoryStream CreateCsvForArchive()
        {
            MemoryStream result = new MemoryStream();

            // The total row count decides how many pages are read.
            int count = _InvokeDbOperation(connectionString, context =>
            {
                return context.RestoreHistoryModels.Count();
            });

            int oneLoopLimit = 10000;
            // This is ceiling division: 25000 rows give 2 full pages plus 1 partial page, so 3
            // pages. With 0 rows there are no pages and the stream holds only the header.
            int maxBackupHistoryLimit = count / oneLoopLimit + (count % oneLoopLimit == 0 ? 0 : 1);

            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.BeginTime), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.EndTime), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.SrcFolder), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.DstFolder), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.ResultStatus), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.TotalFileCount), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.SucceededFileCount), CommonConstStrings.COMMA);
            builder.AppendFormat("{0}{1}", nameof(RestoreIndivisualHistoryModel.FailedFileCount), CommonConstStrings.COMMA);
            // The header has no trailing line break; each data row starts with one instead, so the
            // output never ends with an empty line.
            builder.Append(nameof(RestoreIndivisualHistoryModel.ErrCsvFilePath));

            result.Write(Encoding.UTF8.GetBytes(builder.ToString()));
            builder.Clear();

            for (int i = 0; i < maxBackupHistoryLimit; i++)
            {
                List<RestoreIndivisualHistoryModel> archivingTargetHistories = _InvokeDbOperation(connectionString, context =>
                {
                    // Each page is cut from the newest-first order by skipping i times 10000 rows.
                    // The lambda runs at once, so it sees the current value of i.
                    return context.RestoreHistoryModels
                    .OrderByDescending(x => x.BeginTime)
                    .Skip(i * oneLoopLimit)
                    .Take(oneLoopLimit).ToList();
                });

                foreach (var target in archivingTargetHistories)
                {
                    builder.AppendLine();

                    // Dates, counts and status use default ToString formatting. The three path
                    // fields are CSV-escaped, because paths can contain commas.
                    builder.AppendFormat("{0}{1}", target.BeginTime, CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", target.EndTime, CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", CommonUtil.EscapeCsvField(target.SrcFolder), CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", CommonUtil.EscapeCsvField(target.DstFolder), CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", target.ResultStatus, CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", target.TotalFileCount, CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", target.SucceededFileCount, CommonConstStrings.COMMA);
                    builder.AppendFormat("{0}{1}", target.FailedFileCount, CommonConstStrings.COMMA);
                    builder.Append(CommonUtil.EscapeCsvField(target.ErrCsvFilePath));

                    // Encoding.UTF8.GetBytes writes no byte order mark, so the stream holds plain
                    // UTF-8 text.
                    result.Write(Encoding.UTF8.GetBytes(builder.ToString()));
                    builder.Clear();

                }
                // Runs once per page, after that page's rows are written and before the next page
                // is loaded.
                CommonUtil.MemoryCheckAndGcCollect();
            }

            // Rewinds the stream so the caller reads from the start; the caller owns the returned
            // stream and must dispose it.
            result.Position = 0;

            return result;


        }

        /// <summary>
        /// connectionString指定のデータベースに対し、funcが定めたデータベース操作を実行する
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="connectionString"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        protected internal TResult _InvokeDbOperation<TResult>(string connectionString, Func<RestoreDbContext, TResult> func)
        {

            try
            {
                // A blank connection string is rejected before any connection opens; the exception
                // passes through the catch below, so it is logged as well.
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new InvalidDataException("_ConnectionString is null or whitespace");
                }
                using (DisposableThreadLocal<SQLiteConnection> _connection = DisposableThreadLocal.Create(() =>
                {
                    var connection = new SQLiteConnection(connectionString);
                    connection.Open();
                    return connection;
                }))
                {
                    using (RestoreDbContext _restoreDbContext = new RestoreDbContext(_connection.Value, contextOwnConnection: false))
                    {
                        // The result is returned before the context is disposed, so func must
                        // materialize its query (for example with Count or ToList) rather than
                        // return a lazy one.
                        return func(_restoreDbContext);
                    }
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }


    }
}
