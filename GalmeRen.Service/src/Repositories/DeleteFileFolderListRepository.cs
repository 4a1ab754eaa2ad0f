/*
 * Reads and writes records of server-uploaded objects in a SQLite database to drive deletion of
 * objects that no longer exist locally. Every method passes the stored connection string to the
 * base invoker, which runs one database operation per call. GetShouldDeleteObjects streams pending
 * objects in batches, Upsert records their changed state, and GetCurrentDeletingObjects lists
 * those marked as deleting.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.Service.Repositories
{
    internal class DeleteFileFolderListRepository : SQLiteRepositoryInvokerBase, IDisposable
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, and passed to every database call.
        /// </summary>
        internal string _ConnectionString { get; set; }

        private DeleteFileFolderListRepository(string connectionString)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            this._ConnectionString = connectionString;
        }

        /// <summary>
        /// Constructor is private, so instances are only created here.
        /// </summary>
        public static DeleteFileFolderListRepository Create(string connectionString)
        {
            return new DeleteFileFolderListRepository(connectionString);
        }

        public IEnumerable<ServerUploadedObjectModel> GetShouldDeleteObjects()
        {
            // The loop runs while any pending row remains, so each yielded object's DeleteStatus
            // must be moved off None, for example through Upsert, before the next batch is
            // requested; otherwise the same rows are returned again.
            while (
                this
                    ._InvokeDbOperation(
                        this._ConnectionString,
                        (context) => context.ServerUploadedObjects.Any(x => !x.IsExistsOnLocal && x.DeleteStatus == DiffCompareDeleteStatus.None)))
            {
                var shouldDeleteObjects =
                    this
                        ._InvokeDbOperation(
                            this._ConnectionString,
                            (context) =>
                                context
                                    .ServerUploadedObjects
                                    .Where(x => !x.IsExistsOnLocal && x.DeleteStatus == DiffCompareDeleteStatus.None)
                                    .OrderByDescending(x => x.PathDelimiterCount)
                                    .Take(100)
                                    .ToList()
                        );

                foreach (var o in shouldDeleteObjects) yield return o;
            }
        }

        /// <summary>
        /// Matches on RelativePath, so that path is the record's key.
        /// </summary>
        public void Upsert(ServerUploadedObjectModel model)
        {
            // 上書 or 新規作成
            if (
                this
                    ._InvokeDbOperation(
                        this._ConnectionString, 
                        (context) => context.ServerUploadedObjects.Any(x => x.RelativePath == model.RelativePath))
                )
            {
                // Runs as a separate operation from the existence check; if several rows share the
                // path, SingleOrDefault throws.
                this
                    ._InvokeDbOperationWithSave(
                        this._ConnectionString,
                        (context) => context.ServerUploadedObjects.SingleOrDefault(x => x.RelativePath == model.RelativePath).Copy(model)
                    );

                return;
            }

            this
                ._InvokeDbOperationWithSave(
                    this._ConnectionString, 
                    (context) => context.ServerUploadedObjects.Add(model)
                );
        }

        public IEnumerable<ServerUploadedObjectModel> GetCurrentDeletingObjects()
        {
            return
                this
                    ._InvokeDbOperation(
                        this._ConnectionString,
                        (context) =>
                                context
                                    .ServerUploadedObjects
                                    .Where(x => !x.IsExistsOnLocal && x.DeleteStatus == DiffCompareDeleteStatus.Deleting)
                                    .ToList()
                    );
        }

        public void Dispose()
        {
            // Holds only a string, so there is nothing to release.
            return;
        }
    }
}
