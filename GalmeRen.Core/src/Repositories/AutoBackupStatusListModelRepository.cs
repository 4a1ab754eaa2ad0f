/*
 * Writes backup status rows to one SQLite file per company, account and client backup, and exports
 * its tables as UTF-8 CSV. Each export returns a MemoryStream rewound to the start. The
 * constructor fixes the file path and connection string. Every export query goes through
 * _InvokeDbOperation, which opens a fresh connection per call, so an export opens one connection
 * per page of ONE_LOOP_LIMIT rows. SaveDefault instead keeps one connection and swaps contexts on
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using GalmeRen.Core.Const;
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using SQLitePCL;

namespace GalmeRen.Core.Repositories
{
    public class AutoBackupStatusListModelRepository
    {
        public string ClientAutoBackupId { get; set; } = null;
        public string FileNameUnit { get; set; } = null;
        public string CompanyCode { get; set; } = null;
        public string ConnectionString { get; private set; } = null;

        /// <summary>
        /// Builds &lt;base
        /// dir&gt;/companyCode/accountId/clientAutoBackupId/AutoBackupStatuses.sqlite and creates
        /// the folder if it is missing, so SQLite can create the file on first open; accountId is
        /// only used in this path and is not stored.
        /// </summary>
        public AutoBackupStatusListModelRepository(string accountId, string clientAutoBackupId, string companyCode)
        {
            this.ClientAutoBackupId = clientAutoBackupId;
            this.CompanyCode = companyCode;


            string file_path = Path.Combine(new string[] {
                CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,
                companyCode,
                accountId,
                clientAutoBackupId,
                "AutoBackupStatuses.sqlite"
            });
            var dir = Path.GetDirectoryName(file_path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Write-ahead logging lets readers work while a writer holds the file; ReadCommitted
            // becomes the default isolation level for transactions on these connections.
            var sb = new SQLiteConnectionStringBuilder
            {
                DataSource = file_path,
                JournalMode = SQLiteJournalModeEnum.Wal,
                DefaultIsolationLevel = IsolationLevel.ReadCommitted
            };
            ConnectionString = sb.ConnectionString;

            // Selects the native sqlite3 provider and multi-thread mode; both are process-wide
            // settings, and they run again on every construction.
            raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
            raw.sqlite3_config(raw.SQLITE_CONFIG_MULTITHREAD);
        }

        /// <summary>
        /// Adds one AutoBackupStatuses row per item in model.Models, each with a new Guid RecordId
        /// and RepositoryType Previous, all over one open connection; replacing the context after
        /// each batch save keeps the entities tracked by any one context bounded.
        /// </summary>
        public virtual void SaveDefault(AutoBackupStatusListModel model)
        {
            var idx = 0;
            using (var threadLocalConnection = DisposableThreadLocal.Create(() =>
            {
                var connection = new SQLiteConnection(ConnectionString);
                connection.Open();
                return connection;
            }))
            {
                var context = new AutoBackupDbContext(threadLocalConnection.Value, false);
                foreach (var item in model.Models)
                {
                    idx++;
                    // idx is raised before the check, so the save runs at the 1000th item before
                    // that item is added: with 2,500 items the saves hold 999, then 1000, then the
                    // final 501.
                    if (idx % 1000 == 0)
                    {
                        context.SaveChanges();
                        context.Dispose();
                        context = new AutoBackupDbContext(threadLocalConnection.Value, false);
                    }
                    context.AutoBackupStatuses.Add(new AutoBackupStatusModel
                    {
                        RecordId = Guid.NewGuid(),
                        FullPath = item.FullPath,
                        ObjectId = item.ObjectId,
                        LastUpdatedUnixTime = item.LastUpdatedUnixTime,
                        FileSize = item.FileSize,
                        RepositoryType = Core.Const.AutoBackupStatusesRepositoryType.Previous,
                        Status = item.Status,
                        ErrorStatus = item.ErrorStatus,
                    });
                }
                // Flushes the last partial batch; with an empty Models list nothing is saved, but
                // the connection is still opened.
                context.SaveChanges();
                context.Dispose();
            }
        }

        /// <summary>
        /// Page size for all three CSV exports: each database call fetches at most this many rows.
        /// </summary>
        private const int ONE_LOOP_LIMIT = 10_000;
        /// <summary>
        /// Counts the rows first to learn how many pages to fetch, writes a header, then writes one
        /// CSV line per AutoBackupStatuses row, reading each page through its own
        /// _InvokeDbOperation call.
        /// </summary>
        public virtual MemoryStream CreateCsvForArchive()
        {
            var memStream = new MemoryStream();

            var total = this._InvokeDbOperation(ConnectionString, (context) => {
                return context.AutoBackupStatuses.Count();
            });
            // Ceiling division: 25,000 rows give 2 + 1 = 3 pages, 20,000 give exactly 2, and 0
            // gives none, leaving only the header.
            var loopUpper = total / ONE_LOOP_LIMIT + (total % ONE_LOOP_LIMIT == 0 ? 0 : 1);
            var sb = new StringBuilder();
            // The header has no line break; each data row starts with AppendLine instead, so this
            // output has no trailing newline, unlike the two exports built with MakeCsvLine.
            sb.AppendFormat("{0}{1}", "FullPath", ",");
            sb.AppendFormat("{0}{1}", "ObjectId", ",");
            sb.AppendFormat("{0}{1}", "FileSize", ",");
            sb.AppendFormat("{0}{1}", "LastUpdatedUnixTime", ",");
            sb.AppendFormat("{0}{1}", "Status", ",");
            sb.Append("ErrorStatus");
            memStream.Write(Encoding.UTF8.GetBytes(sb.ToString()));
            sb.Clear();
            for (var i = 0; i < loopUpper; i++)
            {
                var data = this._InvokeDbOperation(ConnectionString, (context) => {
                    // Ordering by RecordId gives Skip and Take a fixed row order, so pages neither
                    // overlap nor leave gaps while the table is unchanged; ToList runs the query
                    // before the context is disposed.
                    return context.AutoBackupStatuses.OrderBy(x => x.RecordId).Skip(i*ONE_LOOP_LIMIT).Take(ONE_LOOP_LIMIT).ToList();
                });

                foreach (var item in data)
                {
                    sb.AppendLine();
                    // The path is quoted when it holds a comma, a quote or a line break.
                    sb.AppendFormat("{0}{1}", CommonUtil.EscapeCsvField(item.FullPath), ",");
                    sb.AppendFormat("{0}{1}", item.ObjectId, ",");
                    sb.AppendFormat("{0}{1}", item.FileSize, ",");
                    sb.AppendFormat("{0}{1}", item.LastUpdatedUnixTime, ",");
                    sb.AppendFormat("{0}{1}", item.Status, ",");
                    sb.Append(item.ErrorStatus);
                    memStream.Write(Encoding.UTF8.GetBytes(sb.ToString()));
                    sb.Clear();
                }

                CommonUtil.MemoryCheckAndGcCollect();
            }
             
            // Rewound so the caller reads from the first byte; the stream is not disposed here, so
            // the caller owns it.
            memStream.Position = 0;
            return memStream;
        }

        /// <summary>
        /// Opens a new connection and wraps it in an AutoBackupDbContext. It runs func and disposes
        /// both on return, so func must finish its query before returning, as the callers do with
        /// Count and ToList. A blank connection string is rejected with InvalidDataException.
        /// </summary>
        protected internal TResult _InvokeDbOperation<TResult>(string connectionString, Func<AutoBackupDbContext, TResult> func)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    throw new InvalidDataException("_ConnectionString is null or whitespace");
                }

                using (var threadLocalConnection = DisposableThreadLocal.Create(() =>
                {
                    var connection = new SQLiteConnection(connectionString);
                    connection.Open();
                    return connection;
                }))
                {
                    using (var context = new AutoBackupDbContext(threadLocalConnection.Value, false))
                    {
                        return func(context);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the blank-string check, is logged and then rethrown
                // with a bare throw, which keeps the original stack trace.
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Exports BackupFileSystemObjects as CSV; the header and every row go through MakeCsvLine,
        /// so each field is escaped and each line ends with Environment.NewLine.
        /// </summary>
        public virtual MemoryStream CreateBackupFileSystemObjectsCsvForArchive()
        {
            const string ObjectIdKey = "ObjectId";
            const string ObjectFullPathKey = "ObjectFullPath";
            const string PathDelimiterCountKey = "PathDelimiterCount";
            const string FileSizeKey = "FileSize";
            const string IsFolderKey = "IsFolder";
            const string LastUpdatedAtKey = "LastUpdatedAt";
            const string IsHiddenKey = "IsHidden";
            const string IsTargetKey = "IsTarget";
            const string IsNoAuthorityKey = "IsNoAuthority";
            const string StatusKey = "Status";
            const string ErrorStatusKey = "ErrorStatus";
            object[] csvHeaderArray = new[] { ObjectIdKey, ObjectFullPathKey, PathDelimiterCountKey, FileSizeKey, IsFolderKey, LastUpdatedAtKey
                , IsHiddenKey, IsTargetKey, IsNoAuthorityKey, StatusKey, ErrorStatusKey };
            var headerLine = MakeCsvLine(csvHeaderArray);

            var memStream = new MemoryStream();
            memStream.Write(Encoding.UTF8.GetBytes(headerLine));

            var counter = 0;
            List<BackupFileSystemObjectModel> models;
            // Fetches pages until one returns fewer than ONE_LOOP_LIMIT rows: 20,000 rows take
            // three queries, the third returning none, while 15,000 rows take two.
            do
            {
                models = this._InvokeDbOperation(ConnectionString, (context) =>
                {
                    return context.BackupFileSystemObjects.OrderBy(x=>0).Skip(counter * ONE_LOOP_LIMIT).Take(ONE_LOOP_LIMIT).ToList();
                });

                foreach (var model in models)
                {
                    var contents = MakeCsvLine(new object[]{ model.ObjectId, model.ObjectFullPath, model.PathDelimiterCount, model.FileSize, model.IsFolder
                        , model.LastUpdatedAt, model.IsHidden, model.IsTarget, model.IsNoAuthority, model.Status, model.ErrorStatus});

                    memStream.Write(Encoding.UTF8.GetBytes(contents));
                }

                CommonUtil.MemoryCheckAndGcCollect();
                counter++;
            } while (ONE_LOOP_LIMIT <= models.Count);

            memStream.Position = 0;
            return memStream;
        }

        /// <summary>
        /// Same paging and line building as CreateBackupFileSystemObjectsCsvForArchive, applied to
        /// ServerUploadedObjects.
        /// </summary>
        public virtual MemoryStream CreateServerUploadedObjectModelCsvForArchiv2()
        {
            const string RelativePathKey = "RelativePath";
            const string ObjectIdKey = "ObjectId";
            const string PathDelimiterCountKey = "PathDelimiterCount";
            const string FileSizeKey = "FileSize";
            const string IsExistsOnLocalKey = "IsExistsOnLocal";
            const string DeleteStatusKey = "DeleteStatus";
            const string ErrorStatusKey = "ErrorStatus";

            // The header puts PathDelimiterCount before ObjectId, matching the order of the values
            // written for each row below.
            object[] csvHeaderArray = new[] { RelativePathKey, PathDelimiterCountKey, ObjectIdKey, FileSizeKey, IsExistsOnLocalKey, DeleteStatusKey, ErrorStatusKey };
            var headerLine = MakeCsvLine(csvHeaderArray);

            var memStream = new MemoryStream();
            memStream.Write(Encoding.UTF8.GetBytes(headerLine));

            var counter = 0;
            List<ServerUploadedObjectModel> models;
            do
            {
                models = this._InvokeDbOperation(ConnectionString, (context) =>
                {
                    return context.ServerUploadedObjects.OrderBy(x => 0).Skip(counter * ONE_LOOP_LIMIT).Take(ONE_LOOP_LIMIT).ToList();
                });

                foreach (var model in models)
                {
                    var contents = MakeCsvLine(new object[]{ model.RelativePath, model.PathDelimiterCount, model.ObjectId, model.FileSize, model.IsExistsOnLocal, model.DeleteStatus, model.ErrorStatus});

                    memStream.Write(Encoding.UTF8.GetBytes(contents));
                }

                CommonUtil.MemoryCheckAndGcCollect();
                counter++;
            } while (ONE_LOOP_LIMIT <= models.Count);

            memStream.Position = 0;
            return memStream;
        }

        /// <summary>
        /// Escapes each element with CommonUtil.EscapeCsvField, joins them with commas and adds
        /// Environment.NewLine, so an array of a, b, c yields one line a,b,c plus the platform line
        /// break.
        /// </summary>
        private string MakeCsvLine(object[] array)
        {
            return string.Join(",", array.Select(item => CommonUtil.EscapeCsvField(item)).ToArray()) + System.Environment.NewLine;
        }
    }
}
