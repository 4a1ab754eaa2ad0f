/*
 * Entity Framework 6 context over a SQLite connection that holds restore history records in the
 * RestoreStatuses table. It follows the same setup as the auto-backup context: SQLite providers
 * are registered on construction, and a SQLite.CodeFirst initializer drops and recreates the
 * database when the model changes.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.SQLite;
using GalmeRen.Core.Models;
using GalmeRen.Core.Models.Entity;
using SQLite.CodeFirst;

namespace GalmeRen.Core.Contexts
{
    /// <summary>
    /// Receives MigrationHistoryModel as the type that records the model state used to detect a
    /// changed model.
    /// </summary>
    public class RestoreDbInitializer : SqliteDropCreateDatabaseWhenModelChanges<RestoreDbContext>
    {
        public RestoreDbInitializer(DbModelBuilder modelBuilder)
            : base(modelBuilder, typeof(MigrationHistoryModel))
        {

        }
    }

    public class RestoreDbContext : DbContext
    {
        /// <summary>
        /// The only entity set; its records map to the RestoreStatuses table, not to a table named
        /// after the property.
        /// </summary>
        public DbSet<RestoreIndivisualHistoryModel> RestoreHistoryModels { get; set; }

        public RestoreDbContext(DbConnection connection, bool contextOwnConnection) : base(connection, contextOwnConnection) 
        {
            Configure();
        }

        internal void Configure()
        {
            DbConfiguration.SetConfiguration(new SQLiteConfiguration());
            this.Configuration.ProxyCreationEnabled = true;
            this.Configuration.LazyLoadingEnabled = true;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<RestoreIndivisualHistoryModel>().ToTable("RestoreStatuses");
            // Because of drop-and-recreate, changing RestoreIndivisualHistoryModel loses the
            // stored restore history.
            RestoreDbInitializer initializer = new RestoreDbInitializer(modelBuilder);
            Database.SetInitializer(initializer);
        }
    }
}
