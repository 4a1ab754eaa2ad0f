/*
 * Entity Framework 6 context over a SQLite connection that maps three entity sets and a history
 * entity to fixed table names. OnModelCreating installs a SQLite.CodeFirst initializer that drops
 * and recreates the database when the model changes, so any change to these entity classes
 * discards the rows already stored.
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
    /// Passes MigrationHistoryModel to the base, which stores the model state there so a changed
    /// model can be detected.
    /// </summary>
    public class AutoBackupDbInitializer : SqliteDropCreateDatabaseWhenModelChanges<AutoBackupDbContext>
    {
        public AutoBackupDbInitializer(DbModelBuilder modelBuilder)
            : base(modelBuilder, typeof(MigrationHistoryModel))
        {
        }
    }

    public class AutoBackupDbContext : DbContext
    {
        public DbSet<BackupFileSystemObjectModel> BackupFileSystemObjects { get; set; }
        public DbSet<AutoBackupStatusModel> AutoBackupStatuses { get; set; }
        public DbSet<ServerUploadedObjectModel> ServerUploadedObjects { get; set; }

        /// <summary>
        /// When contextOwnConnection is true, disposing the context also disposes the connection.
        /// </summary>
        public AutoBackupDbContext(DbConnection connection, bool contextOwnConnection) : base(connection, contextOwnConnection)
        {
            Configure();
        }

        internal void Configure()
        {
            // Registers the SQLite providers before this context builds its model.
            DbConfiguration.SetConfiguration(new SQLiteConfiguration());
            this.Configuration.ProxyCreationEnabled = true;
            this.Configuration.LazyLoadingEnabled = true;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The set is named BackupFileSystemObjects but its table is BackupSources, so raw SQL
            // must use the table names given here.
            modelBuilder.Entity<BackupFileSystemObjectModel>().ToTable("BackupSources");
            modelBuilder.Entity<AutoBackupStatusModel>().ToTable("AutoBackupStatuses");
            modelBuilder.Entity<ServerUploadedObjectModel>().ToTable("ServerUploadedObjects");
            modelBuilder.Entity<MigrationHistoryModel>().ToTable("MigrationHistory");
            // The initializer needs the DbModelBuilder, so it is created here. Entity Framework
            // caches the built model, so this normally runs once per context type in the process.
            AutoBackupDbInitializer initializer = new AutoBackupDbInitializer(modelBuilder);
            Database.SetInitializer(initializer);
        }
       
    }
}
